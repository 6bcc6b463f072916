/*
 * Reports KERS input from Unity's "Kers" input button: whether it went down, is held, or went up
 * in the current frame.
 */
using UnityEngine;

public class KersAxisInputBehaviour : MonoBehaviour, KersInput
{

    // Use this for initialization
    void Start()
    {

    }

    public bool isKeyDown()
    {
        return Input.GetButtonDown("Kers");
    }

    public bool isKey()
    {
        return Input.GetButton("Kers");
    }

    public bool isKeyUp()
    {
        return Input.GetButtonUp("Kers");
    }
}
