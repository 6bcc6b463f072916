/*
 * Tracks whether a pointer is held on this UI item: OnPointerDown sets pressed, OnPointerUp clears
 * it, and IsPressed reads it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIItemController : MonoBehaviour
{
	private bool pressed;

	public bool IsPressed()
	{
		return pressed;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		pressed = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		pressed = false;
	}
}
