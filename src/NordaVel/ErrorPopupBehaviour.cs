/*
 * Popup that writes the given message into its Text and then opens through the base activation.
 */
using UnityEngine.UI;

namespace NordaVel
{
    public class ErrorPopupBehaviour : BasePopupBehaviour
    {
        public Text message;

        public void Open(string message)
        {
            this.message.text = message;
            Open();
        }
    }
}
