using UnityEngine;

/// <summary>
/// Car cameras in CameraPosition order; exactly one is active.
/// </summary>
public class CarCamerasController : MonoBehaviour
{
	public GameObject[] cameras;

	public void SetCameraByIndex(int index)
	{
		for (int i = 0; i < cameras.Length; i++) {
			cameras[i].SetActive(i == index);
		}
	}
}
