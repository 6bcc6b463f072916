/*
 * Applies the shadows option from GameSettings to the directional light and the blob shadow
 * projector. If either one is not assigned in the inspector, it is found by scene object name in
 * Awake.
 */
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel
{
	public class ShadowsSetting : BaseBehaviour
	{
		[SerializeField]
		private Light sun;
		[SerializeField]
		private Projector formulaBlob;

		protected override void Awake()
		{
			Sun();
			FormulaBlob();
			base.Awake();
		}

		protected void Sun()
		{
			if (null == sun) {
				sun = GameObject.Find ("Directional light").GetComponent<Light>();
			}
		}

		protected void FormulaBlob()
		{
			if (null == formulaBlob) {
				formulaBlob = GameObject.Find ("BlobShadowProjector").GetComponent<Projector>();
			}
		}

		protected override void CheckDependencies()
		{
			base.CheckDependencies ();
			IsAssigned (sun);
			IsAssigned (formulaBlob);
		}

		protected void Start()
		{
			ApplyShadowsSetting ();
		}

		public void ApplyShadowsSetting()
		{
			int setting = GameSettings.settings.Options.shadows;

			sun.shadows = GetShadows(setting);
			// Setting 0 turns off light shadows and shows the projector instead; any other value
			// gives soft light shadows and hides the projector.
			formulaBlob.gameObject.SetActive (setting == 0);
		}

		protected LightShadows GetShadows(int setting)
		{
			switch (setting) {
			case 0:
				return LightShadows.None;
			default:
				return LightShadows.Soft;
			}
		}
	}
}
