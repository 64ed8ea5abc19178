/*
 * Serializable snapshot of one placed level object: a name, its position and rotation kept as six
 * separate floats, and the reusable-object type that picks which pooled object it is restored
 * into.
 */
using System;
using FrozenFramework.Patterns;
using UnityEngine;

[Serializable]
public class BasicMemento : IMemento
{

  public BasicMemento(string name, Vector3 position, Vector3 rotation, ReusableObjectType reusableObjectType)
  {
    Name = name;
    X = position.x;
    Y = position.y;
    Z = position.z;
    RotationX = rotation.x;
    RotationY = rotation.y;
    RotationZ = rotation.z;
    ReusableObjectType = reusableObjectType;
  }

  public string Name { get; private set; }
  public float X { get; private set; }
  public float Y { get; private set; }
  public float Z { get; private set; }
  public ReusableObjectType ReusableObjectType { get; private set; }
  public float RotationX { get; private set; }
  public float RotationY { get; private set; }
  public float RotationZ { get; private set; }

  public override string ToString()
  {
    // Only RotationZ is printed; the X and Y rotations are left out of the text.
    return string.Format("[Name={0}, position({1}, {2}, {3}), RotationZ={4}]", Name, X, Y, Z, RotationZ);
  }
}
