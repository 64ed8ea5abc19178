/*
 * Loads the "menu" level on start, and again when a per-frame countdown from 25 reaches zero.
 */
using UnityEngine;

public class GoToMenuScript : MonoBehaviour
{
    private int _count = 25;

    void Start()
    {
        Application.LoadLevel("menu");
    }

    void Update()
    {
        if (_count == 0)
        {
            Application.LoadLevel("menu");
        }
        _count--;
    }
}
