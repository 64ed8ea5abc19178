/*
 * Pooled star pickup with a fixed Star type; it switches on, off and through mementos as
 * BasicReusableObject does, and on trigger contact with a ball adds a star to the score before
 * returning itself to the pool.
 */
using UnityEngine;
using System;
using FrozenFramework.ReusableObject;
using FrozenFramework.Patterns;

public class Star : MonoBehaviour, IReusableObject<ReusableObjectType>, IOriginator
{
    void Start()
    {
	
    }

    #region IReusableObject implementation

    public void Activate()
    {
        gameObject.active = true;
        IsActive = true;
    }

    public void Deactivate()
    {
        // Parks the star at z -200, hands it back to the factory, then disables it.
        transform.position = new Vector3(0, 0, -200);
        IsActive = false;
        GameManager.ReusableObjectsFactory.DownReusableObject(this);
        gameObject.active = false;
    }

    public ReusableObjectType Type
    {
        get
        {
            return ReusableObjectType.Star;
        }
    }

    public bool IsActive { get; private set; }

	#endregion

	#region IOriginator implementation

    public void SetMemento(FrozenFramework.Patterns.IMemento memento)
    {
        // Any memento that is not a BasicMemento makes this cast throw.
        var m = (BasicMemento)memento;
        transform.position = new Vector3(m.X, m.Y, m.Z);
        transform.eulerAngles = new Vector3(m.RotationX, m.RotationY, m.RotationZ);
        name = m.Name;
    }

    public FrozenFramework.Patterns.IMemento CreateMemento()
    {
        return new BasicMemento(name, transform.position, transform.rotation.eulerAngles, Type);
    }

	#endregion

    void OnTriggerEnter(Collider other)
    {
        // Only a "Ball" collider scores, plays the sound and moves the "ParticleSystem" object
        // here, but any collider deactivates the star.
        if (other.tag == "Ball")
        {
            GameManager.FX_Star.PlayFX();
            GameManager.Score.AddStar();
            var particle_system = GameObject.Find("ParticleSystem");
            if (particle_system != null)
            {
                particle_system.transform.position = transform.position;
                particle_system.GetComponent<ParticleSystem>().Play();
            }
        }
        Deactivate();
    }
}
