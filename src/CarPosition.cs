/*
 * A serializable holder of three float coordinates, x, y and z.
 */
using System;

[Serializable]
public struct CarPosition
{
	public float x;
	public float y;
	public float z;
}
