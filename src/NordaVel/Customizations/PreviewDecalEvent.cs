using System;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVel.Customizations {
    /// <summary>
    /// Serializable so the Inspector can wire listeners; passes the decal, its preview texture and
    /// the colours to show with it.
    /// </summary>
    [Serializable]
    public class PreviewDecalEvent: UnityEvent<CarDecal, Texture2D, Color[]> {}
}
