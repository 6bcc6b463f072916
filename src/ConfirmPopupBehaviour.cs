/*
 * Drives a reusable yes/no popup. Open sets the question and rebinds both buttons, removing
 * earlier listeners so stale actions can't fire. A click hides this popup and its container, then
 * runs the action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ConfirmPopupBehaviour : MonoBehaviour
{
	public PopupsBehaviour popups;
	public Text question;
	public Button yes;
	public Button no;

	public void Open(string question, UnityAction yes, UnityAction no)
	{
		this.question.text = question;
		Bind(this.yes, yes);
		Bind(this.no, no);
	}

	private void Bind(Button button, UnityAction action)
	{
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() => {
			gameObject.SetActive(false);
			popups.gameObject.SetActive(false);
			action();
		});
	}
}
