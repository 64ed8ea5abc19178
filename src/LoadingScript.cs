/*
 * Loads the scene named by _goTo about one real-time second after the object is enabled, skipping
 * the first enable. Because the wait uses Time.realtimeSinceStartup, it ignores Time.timeScale.
 */
using UnityEngine;

public class LoadingScript : MonoBehaviour 
{
	public string _goTo;
	private float _timer;
	private bool _isWaitingTime = false;

	private bool _isFirstEnable = true;

	private void OnEnable ()
	{
		if (_isFirstEnable)
		{
			_isFirstEnable = false;
			return;
		}

		_isWaitingTime = true;
		_timer = Time.realtimeSinceStartup;
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_isWaitingTime && Time.realtimeSinceStartup - _timer > 1.0f)
		{
			_isWaitingTime = false;

			Application.LoadLevel (_goTo);
		}
	}
}
