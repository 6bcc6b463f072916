/*
 * Shows or hides a car's mesh through one required renderer; subclasses override Toggle to hide
 * more along with it.
 */
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel
{
    public class ShadowCar : BaseBehaviour
    {
        [SerializeField]
        private Renderer meshRenderer;

        protected override void CheckDependencies()
        {
            base.CheckDependencies();

            IsAssigned( this.meshRenderer );
        }

        public virtual void Toggle( bool render )
        {
            this.meshRenderer.enabled = render;
        }
    }
}
