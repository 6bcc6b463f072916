/*
 * Wraps a child HorizontalSelectBehaviour for a speed unit option and passes its selected value to
 * OnValueUpdated whenever the select reports a change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedUnityOptionBehaviour : MonoBehaviour {

	public delegate void ValueUpdated(int value);

	HorizontalSelectBehaviour select;
	public ValueUpdated OnValueUpdated;

	// Use this for initialization
	void Awake () {
	
		select = GetComponentInChildren<HorizontalSelectBehaviour> ();

	}

	void Start () {

		// Plain assignment replaces any handler the select already had.
		select.OnValueUpdated = UpdateSpeedUnit;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateSpeedUnit(){

		if (OnValueUpdated != null) {
			OnValueUpdated(select.value);
		}
	}

	public void SetValue(int value)
	{
		// SetValue can be called before Awake has run, so the select is looked up on demand here.
		if (select == null) {
		
			select = GetComponentInChildren<HorizontalSelectBehaviour> ();
		}
		select.SetValue(value);
	}
}
