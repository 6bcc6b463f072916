/*
 * Wraps a sensitivity slider: SetValue moves it, and UpdateSensitivity passes its value to
 * OnValueUpdated when both the slider and the callback are set.
 */
using UnityEngine;
using NordaVel;

public class SensitivityOptionBehaviour : MonoBehaviour
{
	[SerializeField]
	private IncrementalSelectBehaviour slider;

	public delegate void ValueUpdated(float value);
	public ValueUpdated OnValueUpdated;

	public void SetValue(float value)
	{
		slider.value = value;
	}

	[ExecuteInEditMode]
	public void UpdateSensitivity()
	{
		if (slider != null && OnValueUpdated != null) {
			OnValueUpdated (slider.value);
		}
	}
}
