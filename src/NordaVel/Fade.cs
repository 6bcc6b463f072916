/*
 * Animates an Image's alpha toward 1 or 0 over duration seconds. Update drives the change while
 * FadeInProgress is set. Solid jumps to opaque and cancels any running fade. The loading object is
 * shown and hidden independently of the fade.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel
{
    public class Fade : MonoBehaviour
    {
        public Image image;
        public GameObject loading;
        public float duration = 0.5f;

        private float from, to, elapsed;

        public bool FadeInProgress { get; private set; }

        public void FadeIn()
        {
            StartFade(1f);
        }

        public void FadeOut()
        {
            StartFade(0f);
        }

        public void Solid()
        {
            FadeInProgress = false;
            SetAlpha(1f);
        }

        public void ShowLoading()
        {
            loading.SetActive(true);
        }

        public void HideLoading()
        {
            loading.SetActive(false);
        }

        private void StartFade(float target)
        {
            // Starts from the current alpha, so reversing mid-fade continues from where it is; at
            // alpha 0.4, FadeOut runs the full duration from 0.4 down to 0.
            from = image.color.a;
            to = target;
            elapsed = 0f;
            FadeInProgress = true;
        }

        private void Update()
        {
            if (!FadeInProgress)
            {
                return;
            }
            // Uses unscaled time, so fades still advance when Time.timeScale is 0.
            elapsed += Time.unscaledDeltaTime;
            // A zero or negative duration jumps straight to the target in one frame. With duration
            // 0.5 and elapsed 0.25, t is 0.5 and alpha is halfway.
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            SetAlpha(from + (to - from) * t);
            // The flag clears only after the frame that wrote the exact target alpha.
            FadeInProgress = t < 1f;
        }

        private void SetAlpha(float alpha)
        {
            // Color is a struct, so it is copied, changed and assigned back.
            Color color = image.color;
            color.a = alpha;
            image.color = color;
        }
    }
}
