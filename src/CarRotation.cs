/*
 * A serializable set of four floats, x, y, z and w, held as a rotation.
 */
using System;

[Serializable]
public struct CarRotation
{
	public float x;
	public float y;
	public float z;
	public float w;
}
