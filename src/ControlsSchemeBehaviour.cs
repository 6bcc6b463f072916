/*
 * Casts the child HorizontalSelectBehaviour's integer to ControlsScheme for OnValueUpdated, and
 * SetValue casts it back, so the select's values must be the enum numbers, 0 for tilt and 1 for
 * touch. SetValue also works before Awake.
 */
using UnityEngine;

public class ControlsSchemeBehaviour : MonoBehaviour
{
	public delegate void ValueUpdated(ControlsScheme value);

	private HorizontalSelectBehaviour select;
	public ValueUpdated OnValueUpdated;

	private void Awake()
	{
		select = GetComponentInChildren<HorizontalSelectBehaviour>();
	}

	private void Start()
	{
		select.OnValueUpdated = UpdateControlsScheme;
	}

	public void UpdateControlsScheme()
	{
		if (OnValueUpdated != null) {
			OnValueUpdated((ControlsScheme)select.value);
		}
	}

	public void SetValue(ControlsScheme value)
	{
		if (select == null) {
			select = GetComponentInChildren<HorizontalSelectBehaviour>();
		}
		select.SetValue((int)value);
	}
}
