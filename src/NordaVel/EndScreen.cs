/*
 * Slides a panel horizontally inside its parent. AnimateIn moves it from off the right edge to the
 * centre over one second, and AnimateOut moves it from the centre off to the left, updating once
 * per frame. Awake places it to the right with Prepare, and Reset re-enables it centred. Offsets
 * come from the parent's width, the panel's width and a 10-unit margin.
 */
using System.Collections;
using UnityEngine;

namespace NordaVel
{
    public class EndScreen : Engine.BaseBehaviour
    {
        [SerializeField]
        private RectTransform rectTransform;

        [SerializeField]
        private RectTransform parentTransform;

        protected override void Awake()
        {
            base.Awake();
            Prepare();
        }

        protected override void CheckDependencies()
        {
            base.CheckDependencies();
            IsAssigned(rectTransform);
            IsAssigned(parentTransform);
        }

        public void Activate() {
            gameObject.SetActive(true);
        }

        public void Deactivate() {
            gameObject.SetActive(false);
        }

        public IEnumerator AnimateIn() {
            float scale = 0.0f;
            float time = 0.0f;
            float duration = 1.0f;

            while (scale < 1.0f) {
                // Time grows only after a frame is shown, so the first frame uses scale 0. The
                // loop exits on the frame where scale reaches 1, leaving the panel exactly at its
                // end position.
                scale = Mathf.Clamp01(time / duration);
                TranslateX(scale, ScreenWidth() * 0.5f + SelfWidth() + 10.0f, 0.0f);
                time += Time.deltaTime;
                yield return null;
            }
        }

        public IEnumerator AnimateOut() {
            float scale = 0.0f;
            float time = 0.0f;
            float duration = 1.0f;

            while (scale < 1.0f) {
                scale = Mathf.Clamp01(time / duration);
                // With a parent 800 wide and a panel 300 wide, the panel moves from 0 to
                // -(400+300+10) = -710.
                TranslateX(scale, 0.0f, -1 * (ScreenWidth() * 0.5f + SelfWidth() + 10.0f));
                time += Time.deltaTime;
                yield return null;
            }
        }

        protected void TranslateX(float scale, float from, float to) {
            // This is a linear blend between from and to, and y is always set to 0.
            transform.localPosition = new Vector2(from + (to - from) * scale, 0.0f);
        }

        protected float SelfWidth() {
            return rectTransform.rect.width;
        }

        protected float ScreenWidth() {
            return parentTransform.rect.width;
        }

        public void Reset() {
            Activate();
            // Scale 1 gives the to value, so the panel lands at 0.
            TranslateX(1.0f, ScreenWidth() * 0.5f + SelfWidth() + 10.0f, 0.0f);
        }

        public void Prepare() {
            // Scale 0 gives the from value, which here adds half the panel's width, for example
            // 400+150+10 = 560.
            TranslateX(0.0f, ScreenWidth() * 0.5f + SelfWidth() * 0.5f + 10.0f, 0.0f);
        }
    }
}
