/*
 * Writes the countdown's seconds component plus one to a UI text, so 2.4 seconds left reads 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawCountDown : DrawTimeController
{
	public Text text;

	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void DrawTime (float seconds)
	{
		System.TimeSpan span = ParseTime (seconds);
		text.text = string.Format ("{0}", (span.Seconds + 1).ToString ("D"));
	}
}
