/*
 * Asks the player whether to link a device account with a Google Play account. Either button
 * closes the popup and then raises its own UnityEvent.
 */
namespace NordaVel {
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;

	/**
	 * Link Account Popup.
	 *
	 * Popup is changed depending on dataset.
	 */
	public class LinkAccountsPopupBehaviour : BasePopupBehaviour {
		[SerializeField, TextArea(3, 10)]
		private string messageFormat;

		[SerializeField]
		private Text message;

		[SerializeField]
		private Button cancelButton;

		[SerializeField]
		private Button acceptButton;

		[HideInInspector] public UnityEvent OnCancel;
		[HideInInspector] public UnityEvent OnAccept;
		
		/**
		 * Set Accounts.
		 */
		public void SetAccounts(string device, string googlePlay) {
			// messageFormat gets device as {0} and googlePlay as {1}.
			this.message.text = string.Format(this.messageFormat, device, googlePlay);
		}

		public void OnCancelClick() {
            // Close runs before the event, so listeners see the popup already closed.
            this.Close();
			this.OnCancel.Invoke();
		}

		public void OnAcceptClick() {
            this.Close();
			this.OnAccept.Invoke();
		}
	}
}
