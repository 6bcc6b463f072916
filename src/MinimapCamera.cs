using UnityEngine;

public class MinimapCamera : MonoBehaviour {
	public Transform target;
	[HideInInspector]
	public Transform myTransform;
	
	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Keeps the camera's own height. The target must be assigned before the first frame.
		myTransform.position = new Vector3(target.position.x, myTransform.position.y, target.position.z);
        // Copies only yaw, so the camera's tilt stays fixed.
        myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x, target.eulerAngles.y, myTransform.eulerAngles.z);

    }
}
