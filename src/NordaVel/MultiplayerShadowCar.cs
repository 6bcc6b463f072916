using UnityEngine;

namespace NordaVel
{
    /// <summary>
    /// Ghost car that also shows the other player's nickname and flag.
    /// </summary>
    public class MultiplayerShadowCar : ShadowCar
    {
        [SerializeField]
        private TextMesh nickname;
        [SerializeField]
        private SpriteRenderer flag;

        protected override void CheckDependencies()
        {
            base.CheckDependencies();

            // Only the nickname is checked; a missing flag fails in SetPlayer and Toggle.
            IsAssigned( nickname );
        }

        public void SetPlayer( string nickname, Sprite flag )
        {
            this.nickname.text = nickname;
            this.flag.sprite = flag;
        }

        public override void Toggle( bool render )
        {
            base.Toggle( render );

            // The flag is hidden with the nickname.
            this.nickname.gameObject.SetActive( render );
            this.flag.enabled = render;
        }
    }
}
