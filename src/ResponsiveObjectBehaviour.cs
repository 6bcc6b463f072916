/*
 * Layout hooks for screen sizes; the method names must stay mobile and desktop, because they are
 * called by name.
 */
using UnityEngine;

public abstract class ResponsiveObjectBehaviour : MonoBehaviour
{
	public abstract void mobile ();

	public abstract void desktop ();
}
