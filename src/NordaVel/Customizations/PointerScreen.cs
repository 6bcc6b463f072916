/*
 * Turns mouse input over a UI image into orbit and zoom events. Dragging reports the pointer delta
 * scaled by OrbitSpeed. Update reports scroll-wheel movement scaled by ZoomSpeed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    [RequireComponent(typeof(Image))]
    public class PointerScreen: BaseBehaviour, IDragHandler {
        public float OrbitSpeed;
        public float ZoomSpeed;
        public OrbitEvent OnOrbit;
        public ZoomEvent OnZoom;

        /// <summary>
        /// Disabled on Awake, so Update sends no zoom until something enables the component.
        /// </summary>
        protected override void Awake() {
            this.enabled = false;
        }

        protected void Update() {
            // Fires every frame while enabled, with 0 when the wheel is still.
            OnZoom.Invoke(Input.GetAxis("Mouse ScrollWheel") * ZoomSpeed);
        }

        public void OnDrag(PointerEventData pointer) {
            OnOrbit.Invoke(pointer.delta.x * OrbitSpeed, pointer.delta.y * OrbitSpeed);
        }
    }

    [Serializable]
    public class OrbitEvent: UnityEvent<float, float> {}

    [Serializable]
    public class ZoomEvent: UnityEvent<float> {}
}
