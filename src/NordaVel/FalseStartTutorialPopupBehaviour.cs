namespace NordaVel {
    using UnityEngine;
    using UnityEngine.Assertions;
    using UnityEngine.UI;

    /**
     * FalseStart Tutorial Popup.
     *
     * Just shows instructions on how
     * to restart the race after a false start.
     * Has the : Go button.
     */
    public class FalseStartTutorialPopupBehaviour
        : BasePopupBehaviour {
        [SerializeField] private Button button;
        
        /// <summary>
        /// The Go button must be assigned and wired in the Inspector before the popup is used.
        /// </summary>
        protected override void CheckDependencies() {
            base.CheckDependencies();
            
	     	IsAssigned(this.button);
		    IsListenedToClick(this.button);
        }
        
        protected void IsListenedToClick(Button button) {
            string message = "Button \"{0}\" must have a listener";
            
            // Exactly one persistent listener is required; listeners added from code are not
            // counted.
            Assert.IsTrue(
                1 == button.onClick.GetPersistentEventCount(),
                string.Format(message, button.name)
            );
        }
    }
}
