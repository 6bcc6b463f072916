/*
 * Wraps a child Slider for a sound setting. SetValue moves the slider, and UpdateSoundLevel passes
 * the slider's current value to OnValueUpdated.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundOptionBehaviour : MonoBehaviour {

	public delegate void ValueUpdated(float value);

	Slider slider;
	public ValueUpdated OnValueUpdated;

	// Use this for initialization
	void Awake () {

		// The slider is looked up once here, so SetValue relies on Awake having run.
		slider = GetComponentInChildren<Slider> ();
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void SetValue(float value)
	{
		slider.value = value;
	}

	[ExecuteInEditMode]
	public void UpdateSoundLevel(){

		// Nothing is sent when no slider was found or no listener is attached.
		if(slider != null && OnValueUpdated != null){
			OnValueUpdated(slider.value);
		}	

	}
}
