/*
 * Popup with a nickname field and a message line. Confirm closes it and passes the text to
 * OnNicknameSelected. SetNicknameConflict lets the caller report a taken name in the message after
 * reopening.
 */
using System;
using UnityEngine.UI;

namespace NordaVel
{
    public class NicknamePopupBehaviour : BasePopupBehaviour
    {
        public InputField nickname;
        public Button confirm;
        public Text message;

        public Action<string> OnNicknameSelected;

        protected override void Awake()
        {
            confirm.onClick.AddListener(Confirm);
            base.Awake();
        }

        public void SetNickname(string nickname)
        {
            this.nickname.text = nickname;
            // Prefilling also clears any earlier conflict message.
            message.text = "";
        }

        public void SetNicknameConflict()
        {
            message.text = "This nickname is already taken";
        }

        public void Confirm()
        {
            // An empty field keeps the popup open without a message; text made only of spaces is
            // not empty, so it passes.
            if (string.IsNullOrEmpty(nickname.text))
            {
                return;
            }
            // Cleared before closing, so a later reopen starts without the old message.
            message.text = "";
            Close();
            if (OnNicknameSelected != null)
            {
                OnNicknameSelected(nickname.text);
            }
        }
    }
}
