/*
 * Serializable UnityEvent carrying a colour slot and the Dye chosen for it.
 */
using System;
using UnityEngine.Events;

namespace NordaVel.Customizations {
    [Serializable]
    public class DyeEvent: UnityEvent<CarColors, Dye> {}
}
