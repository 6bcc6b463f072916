using UnityEngine;

/// <summary>
/// One start light bulb; bulb is the lit look, shown while the light is on.
/// </summary>
public class StartLight : MonoBehaviour
{
	public GameObject bulb;

	public GameObject NextStartLight { get; set; }

	void Start()
	{
		LightOff();
	}

	public void LightOn()
	{
		bulb.SetActive(true);
	}

	public void LightOff()
	{
		bulb.SetActive(false);
	}
}
