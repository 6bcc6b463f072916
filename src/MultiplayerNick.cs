/*
 * Turns this object every frame to face the main camera, keeping world up as its up axis.
 */
using UnityEngine;

public class MultiplayerNick : MonoBehaviour
{

    protected void Update()
    {
        if (Camera.main != null) {
            transform.LookAt(Camera.main.transform.position, Vector3.up);
        }
    }

}
