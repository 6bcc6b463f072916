/*
 * Hands the child HorizontalSelectBehaviour's integer to OnValueUpdated whenever the select
 * changes. Start wires up the select, and SetValue finds the select itself if it is called before
 * Awake has run.
 */
using UnityEngine;

public class AntialiasingOptionBehaviour : MonoBehaviour
{
	public delegate void ValueUpdated(int value);

	private HorizontalSelectBehaviour select;
	public ValueUpdated OnValueUpdated;

	private void Awake()
	{
		select = GetComponentInChildren<HorizontalSelectBehaviour>();
	}

	private void Start()
	{
		select.OnValueUpdated = UpdateAntialiasing;
	}

	public void UpdateAntialiasing()
	{
		if (OnValueUpdated != null) {
			OnValueUpdated(select.value);
		}
	}

	public void SetValue(int value)
	{
		if (select == null) {
			select = GetComponentInChildren<HorizontalSelectBehaviour>();
		}
		select.SetValue(value);
	}
}
