using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wraps a child HorizontalSelectBehaviour for texture quality and passes its selected value to
/// OnValueUpdated whenever the select reports a change.
/// </summary>
public class TexturesOptionBehaviour : MonoBehaviour {

	public delegate void ValueUpdated(int value);

	HorizontalSelectBehaviour select;
	public ValueUpdated OnValueUpdated;

	// Use this for initialization
	void Awake () {

		select = GetComponentInChildren<HorizontalSelectBehaviour> ();

	}

	void Start () {

		// Start runs after every Awake, so the select lookup is already done here.
		select.OnValueUpdated = UpdateTextureQuality;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateTextureQuality(){

		if (OnValueUpdated != null) {
			OnValueUpdated(select.value);
		}
	}

	public void SetValue(int value)
	{
		// Relies on Awake having found the select; unlike the speed option, there is no lookup on
		// demand.
		select.SetValue (value);
	}
}
