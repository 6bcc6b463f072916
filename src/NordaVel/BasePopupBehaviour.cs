/*
 * Popup base that shows and hides itself by activating or deactivating its whole game object;
 * subclasses extend Open and Close.
 */
using NordaVel.Engine;

namespace NordaVel
{
    public class BasePopupBehaviour : BaseBehaviour
    {
        public virtual void Open()
        {
            gameObject.SetActive(true);
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
