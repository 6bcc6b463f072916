/*
 * Finds the current track by the active scene's name when the race scene starts. It exposes that
 * track's best time from saved statistics, its trophy times and its difficulty. RaceController
 * does the lookup, and its track stays unset until Start runs, so the getters depend on Start.
 */
using NordaVel;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RaceBehaviour : MonoBehaviour
{
    public TracksListBehaviour tracksList;

    private RaceController controller;

    void Start()
    {
        controller =  new RaceController(tracksList);
        string sceneName = SceneManager.GetActiveScene().name;

        controller.onLoad(sceneName);
    }

    public TrackTime getBestTime()
    {
        // The best time comes from the statistics saved under this track's scene, not from the
        // track data.
        Statistic stats = GameSettings.settings.getTrackStatistic(controller.track.scene);
        return new TrackTime(stats.RoundTime);
    }

    public TrackTrophyTimes getTrophyTimes()
    {
        return controller.track.trophyTimes;
    }

    public uint getDifficultyId()
    {
        return controller.track.difficultyId;
    }
}

public class RaceController
{
    private TracksList tracks;

    public RaceController(TracksList tracks)
    {
        this.tracks = tracks;
    }

    public TrackData track { get; private set; }

    public void onLoad(string sceneName)
    {
        track = tracks.getTrackByScene(sceneName);
    }
}
