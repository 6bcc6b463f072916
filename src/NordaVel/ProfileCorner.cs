/*
 * Each time it is enabled, reads the player's trophies and picks a corner badge. The pending badge
 * shows whenever trophies are pending; otherwise the new badge shows if isNew is set. The pending
 * count is written through the serialized format string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel
{
    /// <summary>
    /// Profile corner notifications behaviour.
    /// </summary>
    public class ProfileCorner : Engine.BaseBehaviour 
    {
        [SerializeField]
        private bool isNew;
        [SerializeField]
        private GameObject newCorner;
        [SerializeField]
        private GameObject pendingsCorner;
        [SerializeField]
        private Text pendings;
        [SerializeField]
        private string format;

        private PlayerState playerState;

        protected override void Awake()
        {
            playerState = PlayerState.GetInstance();

            base.Awake();
        }

        protected override void CheckDependencies()
        {
            base.CheckDependencies();

            IsAssigned(newCorner);
            IsAssigned(pendingsCorner);
            IsAssigned(playerState);
        }

        protected void OnEnable()
        {
            Trophies trophies = playerState.GetTrophies();
            
            bool hasPendings = trophies.hasPendings;
            // Pending wins over new, so at most one corner is visible.
            bool newCornerEnable = isNew && !hasPendings;

            newCorner.SetActive(newCornerEnable);

            // The text is filled even when the pending corner stays hidden; format takes the count
            // as argument 0.
            pendings.text = string.Format(format, trophies.pendings);
            pendingsCorner.SetActive(hasPendings);
        }
    }
}
