using UnityEngine;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class SkinsApplication: BaseBehaviour {
        [SerializeField] private PartPreview carBody;
        [SerializeField] public PartPreview helmet;
        [SerializeField] public PartPreview wheels;
        [SerializeField, Range(0, 1)] private float reflection;
        [SerializeField] private Cubemap cubemap;
        private PlayerState player;

        protected override void Awake() {
            player = PlayerState.GetInstance();
        }

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(carBody);
            IsAssigned(helmet);
            IsAssigned(wheels);
            IsAssigned(cubemap);
            IsAssigned(player);
        }

        protected void Start() {
            carBody.ApplySkin(player.skinsTextures.carBody);
            carBody.ApplyReflection(reflection, cubemap);
            helmet.ApplySkin(player.skinsTextures.helmet);
            wheels.ApplySkin(player.skinsTextures.wheels);
        }
    }
}
