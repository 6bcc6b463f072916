/*
 * Trigger volume that raises the static onPenaltyZoneTriggered event when a collider whose root
 * object is named "Formula" enters.
 */
using UnityEngine;

public class PenaltyZoneController : MonoBehaviour
{
	public delegate void PenaltyZoneAction();

	public static PenaltyZoneAction onPenaltyZoneTriggered;

	void OnTriggerEnter(Collider other)
	{
		if (other.transform.root.name == "Formula" && null != onPenaltyZoneTriggered) {
			onPenaltyZoneTriggered();
		}
	}
}
