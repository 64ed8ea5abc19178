/*
 * Drives a pooled ball: each physics step adds gravity, or pulls the ball toward the centre of a
 * hole it is over, and flags a lost ball once it falls below y = -10. Collisions and triggers play
 * sounds, count hits and end the level at the goal hole. Activate and Deactivate move it in and
 * out of the object factory. The memento methods save and restore its name and pose, and the name
 * also decides its pool Type.
 */
using System;
using FrozenFramework.ReusableObject;
using UnityEngine;
using FrozenFramework.Patterns;

public class Ball : MonoBehaviour, IReusableObject<ReusableObjectType>, IOriginator
{
    /// <summary>
    /// Set by Activate and read once in the next FixedUpdate, so a reused ball starts at rest.
    /// </summary>
    bool _stopNextUpdate;
    public Nullable<Vector3> OverHole {get;set;}
    
    void Start()
    {

    }
    void FixedUpdate()
    {
        // Without a hole, gravity times the step time is added to the velocity on every fixed
        // step.
        if(!this.OverHole.HasValue)
            this.rigidbody.velocity += Physics.gravity * Time.deltaTime;
        else
        {
            // The vector from the ball to the hole centre is flattened to the horizontal plane and
            // scaled by 10. For example, a ball 0.5 units east of the hole gets a pull of (-5, 0,
            // 0).
            Vector3 v = OverHole.Value - this.transform.position;
            v -= new Vector3(0, v.y, 0);
            v *= 10;
            // The old velocity is damped by 0.9 each step, so the pull settles the ball over the
            // hole instead of letting it circle.
            this.rigidbody.velocity = (this.rigidbody.velocity*0.9f) +(v+new Vector3(0, Physics.gravity.y, 0))*Time.deltaTime;
        }

        // The zeroing runs after the velocity update, so that step's added gravity is discarded
        // too.
        if(_stopNextUpdate)
        {
            _stopNextUpdate = false;
            this.rigidbody.velocity = Vector3.zero;
            this.rigidbody.angularVelocity = Vector3.zero;
        }

        // The IsBallLost check keeps the popup from being queued again on later steps, and a time
        // scale of 0 stops physics until the retry.
        if(transform.position.y < -10 && !GameManager.IsBallLost)
        {
            GameManager.IsBallLost = true;
            Time.timeScale = 0;
            Action retryAction = () => GameManager.LevelManager.RetryLevel();
            
            
            GameManager.PopupScript.EnqueueShow(new PopupItem("OOOPS!", Strings.Get(StringsKeys.LostBall), StringsKeys.RetryButton, retryAction, ()=>{}));
           
        }
    }
    
    /// <summary>
    /// OverHole is cleared so a reused ball does not keep pulling toward an old hole.
    /// </summary>
    public void Activate()
    {
        OverHole = null;
        _stopNextUpdate = true;
        this.gameObject.active = true;
        this.IsActive = true;
    }
    
    public void Deactivate()
    {
        // The ball is parked far off the play area before it goes back to the factory and its
        // GameObject is switched off.
        this.transform.position = new Vector3(0, 0, -200);
        this.IsActive = false;
        GameManager.ReusableObjectsFactory.DownReusableObject(this);
        this.gameObject.active = false;
    }

    public ReusableObjectType Type
    {
        get
        {
            // "Pool" is checked first, so a name holding both words gives BallPool. A name with
            // neither throws, and so does CreateMemento, which reads Type.
            if(this.name.Contains("Pool"))
            return ReusableObjectType.BallPool;
            
            else if(this.name.Contains("Street"))
            return ReusableObjectType.BallStreet;
            
            else throw new Exception("something wrong. new ball?");
        }
        
    }

    public bool IsActive
    {
        get; private set;
    }

    public void SetMemento(IMemento memento)
    {
        BasicMemento m = (BasicMemento) memento;
        this.transform.position = new Vector3(m.X, m.Y, m.Z);
        this.transform.eulerAngles = new Vector3(m.RotationX, m.RotationY, m.RotationZ);
        // Restoring the name also restores the Type, because Type is derived from the name.
        this.name = m.Name;
    }

    public IMemento CreateMemento()
    {
        return new BasicMemento(this.name, this.transform.position, this.transform.rotation.eulerAngles, this.Type);
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag  == "EndPool" || other.tag == "EndStreet")
        {
            if(other.tag == "EndPool")
            {
                this.OverHole = null;
                GameManager.FX_PoolHole.PlayFX();
            }
            else if(other.tag == "EndStreet")
            {
                this.OverHole = null;
                GameManager.FX_StreetHole.PlayFX();
            }

            // The hole trigger must have a parent that carries a TerrainHole.
            other.transform.parent.GetComponent<TerrainHole>().Disable();
                    
            GameManager.LevelManager.EndLevel();
        }
    }

	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag=="Block")
		{
            // The volume is the squared impact force over 50, clamped to [0, 1]. A force of
            // magnitude 5 gives 25 / 50 = 0.5, and any magnitude above about 7.07 gives 1.
            float volume = other.impactForceSum.sqrMagnitude / 50f;
            if(volume < 0)
                volume = 0;
            else if(volume > 1)
                volume = 1;
            
            // The name prefix picks the sound, and the first matching branch wins.
            string otherName = other.gameObject.name;
            if(otherName.StartsWith("Tire")
               || otherName.StartsWith("Boat"))
            {
                GameManager.FX_Tire.PlayFX(volume);
            }
            else if(otherName.StartsWith("Duck")
                    || otherName.StartsWith("Dolphin"))
            {
                GameManager.FX_Duck.PlayFX(volume);
            }
            else if(otherName.StartsWith("Float")
                    || otherName.StartsWith("Cone"))
            {
                GameManager.FX_Float.PlayFX(volume);
            }
            else if(otherName.StartsWith("Post")
                    || otherName.StartsWith("TrafficLight"))
            {
                GameManager.FX_Metal.PlayFX(volume);
            }
            else if(otherName.StartsWith("Car") || otherName.StartsWith("Truck")
                    || otherName.StartsWith("Moto"))
            {
                GameManager.FX_Car.PlayFX(volume);
            }
            else if(otherName.StartsWith("Wall") || otherName.StartsWith("House"))
            {
                GameManager.FX_Wall.PlayFX(volume);
            }
            else if(otherName.StartsWith("Spaghetti") || otherName.StartsWith("Slipper")
                    || otherName.StartsWith("Net"))
            {
                GameManager.FX_Water.PlayFX(volume);
            }
            else if(otherName.StartsWith("Hay"))
            {
                GameManager.FX_Hay.PlayFX(volume);
            }
            // A hit is counted for every Block collision, even when no prefix matches and no sound
            // plays.
            GameManager.Score.AddHit();
		}
	}
}
