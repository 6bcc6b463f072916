/*
 * Component whose Deactivate method hides its own game object.
 */
using UnityEngine;

public class QuickInfoBehaviour : MonoBehaviour
{
	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
}
