/*
 * Serializable UnityEvent carrying a colour slot and the Color chosen for it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVel.Customizations {
    [Serializable]
    public class ColorEvent: UnityEvent<CarColors, Color> {}
}
