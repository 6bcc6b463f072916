/*
 * Turns touch input over a UI image into the same orbit and zoom events. One moving finger orbits
 * by its frame delta. Two fingers, at least one of them moving, zoom by the change in their
 * spacing. Drag callbacks only start the check, and the gesture data is read from Input's touch
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    [RequireComponent(typeof(Image))]
    public class TouchScreen: BaseBehaviour, IDragHandler {
        public float OrbitSpeed;
        public float ZoomSpeed;
        public OrbitEvent OnOrbit;
        public ZoomEvent OnZoom;

        protected override void Awake() {
            this.enabled = true;
        }

        public void OnDrag(PointerEventData pointer) {
            if(IsOneFingerTouch()) {
                TraceToOrbit();
            }
            if (IsPinchGesture()) {
                PinchToZoom();
            }
        }

        protected void TraceToOrbit() {
            Touch touch = Input.GetTouch(0);
            OnOrbit.Invoke(
                touch.deltaPosition.x * OrbitSpeed,
                touch.deltaPosition.y * OrbitSpeed
            );
        }

        protected void PinchToZoom() {
            Touch first  = Input.GetTouch(0);
            Touch second = Input.GetTouch(1);
            // Subtracting deltaPosition gives each finger's position in the previous frame.
            Vector2 firstPrevious  = first.position - first.deltaPosition;
            Vector2 secondPrevious = second.position - second.deltaPosition;
            float deltaMagnitude = Vector2.Distance(firstPrevious, secondPrevious);
            float magnitude      = Vector2.Distance(first.position, second.position);

            // Previous minus current spacing is negative when the fingers spread, so -ZoomSpeed
            // turns spreading into a positive value. Example: spacing from 100 to 120 with
            // ZoomSpeed 0.01 gives (100 - 120) * -0.01 = 0.2.
            OnZoom.Invoke((deltaMagnitude - magnitude) * -ZoomSpeed);
        }

        private bool IsOneFingerTouch() {
            return Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved;
        }

        /// <summary>
        /// Requires exactly two touches, so a third finger stops the zoom.
        /// </summary>
        private bool IsPinchGesture() {
            return Input.touchCount == 2 && (
                Input.GetTouch(0).phase == TouchPhase.Moved ||
                Input.GetTouch(1).phase == TouchPhase.Moved
            );
        }
    }
}
