/*
 * UnityEvent carrying the Part picked through a PartButton.
 */
using UnityEngine.Events;

namespace NordaVel.Customizations {
    public class PartEvent: UnityEvent<Part> {}
}
