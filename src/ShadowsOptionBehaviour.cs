/*
 * Passes the shadows select's value to OnValueUpdated each time the select reports a change; Start
 * connects the two.
 */
using UnityEngine;

public class ShadowsOptionBehaviour : MonoBehaviour
{
	private HorizontalSelectBehaviour select;

	public delegate void ValueUpdated(int value);
	public ValueUpdated OnValueUpdated;

	private void Awake()
	{
		select = GetComponentInChildren<HorizontalSelectBehaviour> ();
	}
		
	private void Start()
	{
		select.OnValueUpdated = UpdateShadows;
	}

	public void UpdateShadows()
	{
		if (OnValueUpdated != null) {
			OnValueUpdated (select.value);
		}
	}

	public void SetValue(int value)
	{
		// The select is looked up here too, so SetValue works even before Awake has run.
		if (select == null) {
			select = GetComponentInChildren<HorizontalSelectBehaviour> ();
		}
		select.SetValue (value);
	}
}
