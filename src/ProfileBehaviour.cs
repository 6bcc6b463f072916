using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the current player's profile info
/// </summary>
public class ProfileBehaviour : MonoBehaviour
{
    /// <summary>
    /// Player instance
    /// </summary>
    public PlayerBehaviour player;

    /// <summary>
    /// Tracks defined in the game
    /// </summary>
    public TracksListBehaviour tracksList;

    public Text nickname;
    public Text nationality;
    public Text nationalRank;
    public Text worldRank;
    public Text points;
    public Text maxPoints;
    public Button resetProfile;

    /// <summary>
    /// Initiates the UI with text taken from the prefences singletons
    /// </summary>
    void Start()
    {
        this.nickname.text = player.nickname;
        this.nationality.text = player.GetNationality().name;
        // Ranks use an explicit string conversion from their own type.
        this.nationalRank.text = (string)player.nationalRank;
        this.worldRank.text = (string)player.worldRank;
        this.points.text = player.points.ToString();
        this.maxPoints.text = player.maxPoints.ToString();

        // Hide the reset button
        this.resetProfile.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets all the profile info
    /// </summary>
    public void Reset()
    {
        // Only the player is reset here; the screen texts are not refreshed.
        this.player.Reset();

        // Delete all tracks and ghosts
        foreach (TrackData track in this.tracksList.tracks)
        {
            // For every track both the statistics and the best ghost of the player are deleted.
            Statistic stats = GameSettings.settings.getTrackStatistic(track.scene);
            GameSettings.settings.delete<Statistic>(stats);

            CarDataCollection ghost = GameSettings.settings.getTrackGhost(track.scene, ShadowType.PlayerBest);
            GameSettings.settings.delete<CarDataCollection>(ghost);
        }
    }
}
