/*
 * Turns the object each frame around the axis (0, 0, 10) at 200 degrees per second, passed in
 * radians.
 */
using UnityEngine;

public class Spin45 : MonoBehaviour
{
	void Start()
	{
	
	}

	void Update()
	{
		var target = new Vector3(0.0f, 0.0f, 10.0f);
		float degreesPerSecond = 200.0f * Time.deltaTime;

		transform.RotateAround(target, Mathf.Deg2Rad * degreesPerSecond);  
	}
}
