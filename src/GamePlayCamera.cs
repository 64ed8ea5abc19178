/*
 * Turns device tilt, or the WASD keys in the editor, into a camera position on a sphere of radius
 * 18.5 that looks at the origin. A smaller clamped copy of the same offset sets the global
 * Physics.gravity direction at magnitude 15 on each fixed step, and that gravity is the one Ball
 * adds to its velocity. Entering a trigger raises a static event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePlayCamera : MonoBehaviour
{

    public delegate void OnHitEndLevelTrigger();
    public static event OnHitEndLevelTrigger onHitEndLevelTriggerEvent;


    private const float FILTERFACTOR = 0.8f;
    private const float ATTENUATION = 10f;
    private const float MINSTEP = 0.02f;
    private float _speed = 10;

    /// <summary>
    /// These queues and their running sums keep a moving average over the last QueueSize (8)
    /// samples.
    /// </summary>
    private Queue<float> XQueue = new Queue<float>();
    private Queue<float> YQueue = new Queue<float>();
    private int QueueSize = 8;

    float x;
    float y;
    #region ACCELEROMETER
    float baseValue;
    float newAcceleration;
    float accelerometerFilteredData;
    float valueY;
    float previousValue;
    float accelDataOffsetY;
    float XSum = 0f;
    float YSum = 0f;
    #endregion

    Vector3 _forcePosition;

    void Start()
    {

    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            // The axes are swapped and one is negated on Android, so both platforms map tilt to
            // the same x and y.
            x = Application.platform == RuntimePlatform.IPhonePlayer ? Input.acceleration.x : -Input.acceleration.y;
            y = Application.platform == RuntimePlatform.IPhonePlayer ? Input.acceleration.y : Input.acceleration.x;
            y = y - accelDataOffsetY;

            XQueue.Enqueue(x);
            YQueue.Enqueue(y);
            XSum += x;
            YSum += y;

            while (XQueue.Count > QueueSize)
            {
                XSum -= XQueue.Dequeue();
            }
            while (YQueue.Count > QueueSize)
            {
                YSum -= YQueue.Dequeue();
            }

            // After this the average is scaled by 11 (x += x * 10). For example, a mean of 0.5
            // becomes 5.5.
            x = XSum / XQueue.Count;
            y = YSum / YQueue.Count;

            x += x * _speed;
            y += y * _speed;
        }
        else
        {
            // Only one key counts per frame. The value ramps at _speed per second and drops to 0
            // as soon as no key is held.
            if (Input.GetKey(KeyCode.A))
            {
                x -= _speed * Time.deltaTime;
            }
            else if (Input.GetKey(KeyCode.D))
            {
                x += _speed * Time.deltaTime;
            }
            else if (Input.GetKey(KeyCode.S))
            {
                y -= _speed * Time.deltaTime;
            }
            else if (Input.GetKey(KeyCode.W))
            {
                y += _speed * Time.deltaTime;
            }
            else
            {
                x = 0;
                y = 0;
            }
        }

        // A clamp of ±10 keeps t at or below √200 ≈ 14.1, which is under z = 18.5, so the square
        // root below stays real.
        float max = 10;
        if (x > max)
            x = max;
        if (x < -max)
            x = -max;

        if (y > max)
            y = max;
        if (y < -max)
            y = -max;


        // The point (-x, q, -y) lies on a sphere of radius 18.5. For x = y = 10, t ≈ 14.14 and q ≈
        // 11.93.
        float z = 18.5f;
        float t = Mathf.Sqrt(x * x + y * y);
        float q = Mathf.Sqrt(z * z - t * t);


        this.transform.position = new Vector3(-x, q, -y);
        // Using +z as the up vector keeps the view from rolling as the camera moves over the
        // origin.
        this.transform.LookAt(Vector3.zero, new Vector3(0, 0, 1));



        // The tighter ±2.4 clamp limits how far gravity can tilt, apart from how far the camera
        // moves.
        max = 2.4f;
        if (x > max)
            x = max;
        if (x < -max)
            x = -max;

        if (y > max)
            y = max;
        if (y < -max)
            y = -max;

        t = Mathf.Sqrt(x * x + y * y);
        q = Mathf.Sqrt(z * z - t * t);


        _forcePosition = new Vector3(-x, q, -y);
    }

    void FixedUpdate()
    {
        // At rest the point is (0, 18.5, 0), so gravity is (0, -15, 0). At x = y = 2.4 the point
        // is about (-2.4, 18.19, -2.4), which gives a direction along (2.4, -1.69, 2.4) scaled to
        // length 15.
        Physics.gravity = (-(_forcePosition - Vector3.up * 16.5f)).normalized * 15;
    }

    float FilterAccelData(float accel)
    {
        float x = accel;
        baseValue = x * FILTERFACTOR + previousValue * (1.0f - FILTERFACTOR);
        float acceleration = Mathf.Clamp((Mathf.Abs(valueY - x) / MINSTEP) - 1f, 0f, 1f);
        float filteredData = ((1f - acceleration) * FILTERFACTOR) / ATTENUATION + acceleration * FILTERFACTOR;
        valueY = x * filteredData + baseValue * (1f - filteredData);
        previousValue = valueY;
        return valueY;
    }

    /// <summary>
    /// The event is raised for any trigger this object enters, and only when a handler is
    /// subscribed.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (onHitEndLevelTriggerEvent != null)
            onHitEndLevelTriggerEvent();
    }
}
