/*
 * Switches shader keywords on a car's materials to choose shading variants. The helmet and wheel
 * materials get RACE while optimized is set, which EnableOptimized and EnableVisual change. The
 * formula material gets HIGH when the options' details level is 1. Quality is reapplied whenever
 * options are applied, through a subscription that is held only while the component is enabled.
 */
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel.Car
{
    /// <remarks>
    /// On mobile devices Black flick artifacts are disabling the
    /// usage of Car's Shadowing component.
    /// Unable to hotfix them without great time sacrifice.
    /// Use home-brewed Shading component to fake its appearance.
    /// </remarks>
    [DisallowMultipleComponent]
    public class ShadingBehaviour : BaseBehaviour
    {
        private static string Keyword = "RACE";
        private static string HighQuality = "HIGH";

        [SerializeField]
        private MeshMaterial formula;
        [SerializeField]
        private MeshMaterial helmet;
        [SerializeField]
        private MeshMaterial[] wheels;
        [SerializeField]
        private bool optimized;

        protected override void CheckDependencies()
        {
            base.CheckDependencies();

            IsAssigned( this.helmet );
            // Only four wheel entries are checked, so the wheels array needs at least four
            // elements; ToggleShading walks however many there are.
            IsAssigned( this.wheels[ 0 ] );
            IsAssigned( this.wheels[ 1 ] );
            IsAssigned( this.wheels[ 2 ] );
            IsAssigned( this.wheels[ 3 ] );
        }

        protected void OnEnable()
        {
            GameSettings.settings.Options.OnOptionsApply += this.ToggleQuality;
        }

        protected void OnDisable()
        {
            GameSettings.settings.Options.OnOptionsApply -= this.ToggleQuality;
        }

        protected void Start()
        {
            // Start sets both keywords from the current state. After that, shading changes only
            // through EnableOptimized and EnableVisual, and quality only when options are applied.
            this.ToggleShading();
            this.ToggleQuality();
        }

        public void EnableOptimized()
        {
            this.optimized = true;
            ToggleShading();
        }

        public void EnableVisual()
        {
            this.optimized = false;
            ToggleShading();
        }

        protected void ToggleShading()
        {
            if ( optimized ) {
                helmet.material.EnableKeyword( Keyword );
                for ( int i = 0; i < this.wheels.Length; i++ ) {
                    this.wheels[ i ].material.EnableKeyword( Keyword );
                }
            } else {
                helmet.material.DisableKeyword( Keyword );
                for ( int i = 0; i < this.wheels.Length; i++ ) {
                    this.wheels[ i ].material.DisableKeyword( Keyword );
                }
            }
        }

        protected void ToggleQuality()
        {
            if ( IsHighDetailsEnabled() ) {
                this.formula.material.EnableKeyword( HighQuality );
            } else {
                this.formula.material.DisableKeyword( HighQuality );
            }
        }

        protected bool IsHighDetailsEnabled()
        {
            return GameSettings.settings.Options.details == 1;
        }
    }

    [System.Serializable]
    public class MeshMaterial
    {
        [SerializeField]
        private MeshRenderer mesh;
        [SerializeField]
        private int materialIndex = 0;

        public Material material
        {
            get
            {
                // Renderer.materials returns this renderer's own material instances, so keywords
                // set here change only this car and not the shared material asset.
                return mesh.materials[ materialIndex ];
            }
        }
    }
}
