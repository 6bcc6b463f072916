/*
 * Turns a UI button's pressed state into KERS down, held and up events. isPressed remembers the
 * last state that was seen, so each press and each release is reported once.
 */
using UnityEngine;
using UnityEngine.UI;
public class KersButtonInputBehaviour : MonoBehaviour, KersInput {
    public Button kersButton;
    private UIItemController controller;
    private bool isPressed = false;
	// Use this for initialization
	void Awake () {
        this.controller = kersButton.GetComponent<UIItemController>();
    }
	// Use this for initialization
	void Start () {
	
	}

    public bool isKeyDown()
    {
        // isKey only reflects presses already seen here, so callers must poll isKeyDown before
        // isKey.
        bool result = !this.isPressed && this.controller.IsPressed();
        if (result)
        {
            this.isPressed = true;
        }
        return result;
    }

    public bool isKey()
    {
         return this.isPressed;
    }

    public bool isKeyUp()
    {
        bool result = this.isPressed && !this.controller.IsPressed();
        if (result)
        {
            this.isPressed = false;
        }
        return result;
    }
}
