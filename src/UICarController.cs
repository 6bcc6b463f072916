using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tilt scheme: steering from the device tilt (the "Horizontal" axis), pedals from held buttons.
/// </summary>
public class UICarController : CarController
{
	public Button brakeButton;
	public Button throttleButton;

	public float SteerSensitivity { get; set; }

	void Awake()
	{
		SteerSensitivity = SteeringSensitivity.compute(GameSettings.settings.Options.sensitivity);
	}

	void Update()
	{
		steerInput = Mathf.Clamp(Input.GetAxis("Horizontal") * SteerSensitivity, -1f, 1f);
		throttleInput = Held(throttleButton);
		brakeInput = Held(brakeButton);
	}

	static float Held(Button button)
	{
		return button.GetComponent<UIItemController>().IsPressed() ? 1f : 0f;
	}
}
