/*
 * Shows one formatted message in a popup and calls an optional callback whenever the popup closes.
 */
namespace NordaVel {
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	
	public class InitializedSettingsPopup : BasePopupBehaviour {
        [SerializeField] private Text message;
        [SerializeField, TextArea()] private string format;
        
        public Action OnClose;
        
        protected override void CheckDependencies() {
            base.CheckDependencies();
            
            IsAssigned(this.message);
        }
        
        public void SetMessage(string type) {
            // The inspector's format string gets type as its {0} argument.
            this.message.text = string.Format(this.format, type);
        }
        
        public override void Close() {
            base.Close();
            
            // The callback runs after base.Close and only when one has been assigned.
            if (null != this.OnClose) {
                this.OnClose();
            }
        }
	}
}
