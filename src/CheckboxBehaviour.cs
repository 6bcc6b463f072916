/*
 * A checkbox driven by a Button: each click flips the state, shows or hides the checkmark, then
 * fires OnChange with the new value. Setting initialValue only updates the state and the checkmark
 * and fires nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[Serializable]
public class CheckboxChange : UnityEvent<bool>
{
}

public class CheckboxBehaviour : MonoBehaviour
{
	public Button button;
	public GameObject checkmark;
	public CheckboxChange OnChange = new CheckboxChange();

	private bool isChecked;

	public bool interactable
	{
		get { return button.interactable; }
		set { button.interactable = value; }
	}

	public bool initialValue
	{
		get { return isChecked; }
		set { isChecked = value; checkmark.SetActive(value); }
	}

	private void Awake()
	{
		button.onClick.AddListener(Toggle);
	}

	void Toggle()
	{
		if (!interactable) {
			return;
		}
		initialValue = !isChecked;
		OnChange.Invoke(isChecked);
	}
}
