/*
 * Pooled scene object whose type is set in the inspector; it can be switched on and off for reuse,
 * and saved to or restored from a BasicMemento holding its name, position and rotation.
 */
using UnityEngine;
using System;
using FrozenFramework.ReusableObject;
using FrozenFramework.Patterns;

public class BasicReusableObject : MonoBehaviour, IReusableObject<ReusableObjectType>, IOriginator
{
    public ReusableObjectType _reusableObjectType;
    private PackedSprite _sprite;

    private void Start()
    {
        // Outside the "gameplay" level the object activates itself on start; in that level it
        // stays as it is until Activate is called.
        if (Application.loadedLevelName != "gameplay")
        {
            Activate();
        }
    }

    #region IReusableObject implementation

    public ReusableObjectType Type
    {
        get
        {
            return _reusableObjectType;
        }
    }

    public bool IsActive { get; private set; }

    public void Activate()
    {
        gameObject.active = true;
        IsActive = true;
        if (_sprite == null)
        {
            _sprite = GetComponent<PackedSprite>();
        }
    }

    public void Deactivate()
    {
        // Parks the object at z -200, then hands it back to the factory before disabling it.
        transform.position = new Vector3(0, 0, -200);
        IsActive = false;
        GameManager.ReusableObjectsFactory.DownReusableObject(this);
        gameObject.active = false;
    }
	#endregion

	#region IOriginator implementation

    public void SetMemento(FrozenFramework.Patterns.IMemento memento)
    {
        // Any memento that is not a BasicMemento makes this cast throw; the type stored by
        // CreateMemento is not applied back.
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
}
