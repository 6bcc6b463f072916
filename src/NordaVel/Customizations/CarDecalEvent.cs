/*
 * Serializable UnityEvent carrying a CarDecal, so listeners can be wired in the inspector.
 */
using System;
using UnityEngine.Events;

namespace NordaVel.Customizations {
    [Serializable]
    public class CarDecalEvent: UnityEvent<CarDecal> {}
}
