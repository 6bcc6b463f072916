/*
 * Chooses "mobile" when the main camera is under 500 pixels wide and "desktop" otherwise, then
 * calls the method with that name on each listed object through reflection, at start and on every
 * frame, in edit mode too.
 */
using UnityEngine;
using System.Reflection;

[ExecuteInEditMode]
public class ResponsiveResolutionBehaviour : MonoBehaviour
{
	public ResponsiveObjectBehaviour[] objects;

	private string resolution;

	private void Awake()
	{
		if (Camera.main.pixelWidth < 500) {
			resolution = "mobile";
		} else {
			resolution = "desktop";
		}
	}

	private void Start ()
	{
		foreach (ResponsiveObjectBehaviour obj in objects) {
			obj.GetType ().GetMethod (resolution).Invoke (obj, null);
		}
	}
	
	private void Update ()
	{
		foreach (ResponsiveObjectBehaviour obj in objects) {
			obj.GetType ().GetMethod (resolution).Invoke (obj, null);
		}
	}
}
