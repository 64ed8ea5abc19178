/*
 * Rotates the object about its local z axis at 400 degrees per second.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
	void Start()
	{
	
	}

	void Update()
	{
		transform.Rotate(new Vector3(0.0f, 0.0f, 400.0f * Time.deltaTime));
	}
}
