/*
 * Fills the UI fields of one lobby player row from a LobbyPlayer, or resets them to placeholder
 * text. The race points display is optional, and every use is guarded by a null check on its
 * container. ClearData hides that container. SetData only writes the text, and DisplayRacePoints
 * is the only method that shows the container again.
 */
using UnityEngine;
using UnityEngine.UI;
using NordaVel.Engine;

namespace NordaVel
{
    public class LobbyPlayerRowBehaviour : BaseBehaviour
    {
        [SerializeField]
        private Text points;
        [SerializeField]
        private Image racePointsContainer;
        [SerializeField]
        private Text racePoints;
        [SerializeField]
        private Image flag;
        [SerializeField]
        private Text nickname;
        [SerializeField]
        private Text raceTime;

        protected override void CheckDependencies()
        {
            // The race points fields are left out because they are optional; racePoints is assumed
            // assigned whenever racePointsContainer is.
            IsAssigned(points);
            IsAssigned(flag);
            IsAssigned(nickname);
            IsAssigned(raceTime);
        }

        public void ClearData()
        {
            points.text = "----";
            // With no player, the flag is tinted black; SetData sets it back to white so the
            // sprite shows in its own colours.
            flag.color = Color.black;
            nickname.text = "----------";
            raceTime.text = TrackTime.createEmpty().ToString();
            if (racePointsContainer != null)
            {
                racePoints.text = string.Empty;
                // The container stays hidden through later SetData calls until DisplayRacePoints
                // runs.
                racePointsContainer.gameObject.SetActive(false);
            }
        }

        public void SetData(LobbyPlayer player)
        {
            points.text = player.GetPoints().ToString();
            flag.sprite = player.flag;
            flag.color = Color.white;
            nickname.text = player.nickname;
            raceTime.text = player.raceTime.ToString();
            if (racePointsContainer != null)
            {
                // The format adds a plus sign to positive values and writes zero plainly, e.g. 12
                // gives "+12", -5 gives "-5", 0 gives "0".
                racePoints.text = player.racePoints.ToString("+#;-#;0");
            }
        }

        public void Enable()
        {
            this.gameObject.SetActive(true);
        }

        public void Disable()
        {
            this.gameObject.SetActive(false);
        }

        public void DisplayRacePoints()
        {
            // Rows without a container ignore this call.
            if (racePointsContainer != null)
            {
                racePointsContainer.gameObject.SetActive(true);
            }
        }
    }
}
