/*
 * Serializable UnityEvent carrying an Addon, so listeners can be wired in the inspector.
 */
using System;
using UnityEngine.Events;

namespace NordaVel.Customizations {
    [Serializable]
    public class AddonEvent: UnityEvent<Addon> {}
}
