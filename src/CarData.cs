/*
 * Holds one recorded car sample: a race time, a position and a rotation. The position and rotation
 * are kept as plain float fields in CarPosition and CarRotation, so the struct can be serialized.
 * Setters and getters convert them to and from Unity's Vector3 and Quaternion.
 */
using System;
using UnityEngine;
[Serializable]

public struct CarData
{

    public float raceTime;
    public CarPosition position;
    public CarRotation rotation;

    public void SetPosition( Vector3 position )
    {
        this.position = new CarPosition();
        this.position.x = position.x;
        this.position.y = position.y;
        this.position.z = position.z;

    }
    public void SetCarPosition( CarPosition position )
    {
        this.position = position;
    }
    public Vector3 GetPosition(  )
    {
        return new Vector3( this.position.x, this.position.y, this.position.z );
    }
    public void SetRotation( Quaternion r )
    {
        this.rotation = new CarRotation();
        this.rotation.x = r.x;
        this.rotation.y = r.y;
        this.rotation.z = r.z;
        this.rotation.w = r.w;

    }
    public void SetCarRotation( CarRotation rotation )
    {
        this.rotation = rotation;
    }
    public Quaternion GetRotation()
    {
        // Components are passed in x, y, z, w order, the order SetRotation stores them in, so a
        // round trip gives back the same rotation.
        return new Quaternion(rotation.x,rotation.y,rotation.z,rotation.w);
    }
}
