using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Touch scheme: steering, pedals from held on-screen buttons; KERS is read by KersButtonInputBehaviour.
/// </summary>
public class FullUICarController : CarController
{
	public Button brakeButton;
	public Button throttleButton;
	public Button steerLeftButton;
	public Button steerRightButton;
	public Button kersButton;

	void Update()
	{
		steerInput = Held(steerRightButton) - Held(steerLeftButton);
		throttleInput = Held(throttleButton);
		brakeInput = Held(brakeButton);
	}

	static float Held(Button button)
	{
		return button.GetComponent<UIItemController>().IsPressed() ? 1f : 0f;
	}
}
