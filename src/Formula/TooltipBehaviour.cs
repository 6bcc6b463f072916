/*
 * Animates a tooltip in and out by setting the Animator's "Show" flag and sets its label text.
 * Enabling the component shows the tooltip at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Formula
{
    public class TooltipBehaviour : MonoBehaviour
    {
        protected Animator machine;

        [SerializeField]
        protected Text text;


        public void Awake()
        {
            // Awake runs before OnEnable, so the Animator is cached before Show uses it.
            this.machine = GetComponent<Animator>();
        }


        public void SetText(string text)
        {
            this.text.text = text;
        }


        public void OnEnable()
        {
            Show();
        }


        public void Show()
        {
            this.machine.SetBool("Show", true);
        }


        public void Hide()
        {
            this.machine.SetBool("Show", false);
        }
    }
}
