using System;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVel.Customizations {
    /// <summary>
    /// Serializable event carrying an add-on and its preview texture.
    /// </summary>
    [Serializable]
    public class PreviewAddonEvent: UnityEvent<Addon, Texture2D> {}
}
