/*
 * Holds the serialized track array. Every lookup starts from getEnabledTracks, so disabled tracks
 * are invisible to all callers. Lookup by id or by scene returns the first match and throws a
 * dedicated exception carrying the missing key. The list methods each build a new list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TracksListBehaviour : MonoBehaviour, TracksList
{
    public TrackData[] tracks;

    public TrackData getTrack(int trackId)
    {
        // Returns the first match, so duplicate ids resolve to the earliest enabled entry.
        foreach (TrackData track in getEnabledTracks())
            if (track.id == trackId)
                return track;

        throw new UnknownTrack(trackId);
    }

    public List<TrackData> getTracks(uint difficultyId)
    {
        List<TrackData> tracksFiltered = new List<TrackData>();

        foreach (TrackData track in getEnabledTracks())
            if (track.difficultyId == difficultyId)
                tracksFiltered.Add(track);

        return tracksFiltered;
    }

    public TrackData getTrackByScene(string sceneName)
    {
        foreach (TrackData track in getEnabledTracks())
            if (track.scene == sceneName)
                return track;

        throw new UnknownTrackScene(sceneName);
    }

    public List<TrackData> getEnabledTracks()
    {
        // A new list is built on each call, so callers can change it without touching tracks.
        List<TrackData> enabledTracks = new List<TrackData>();

        foreach (TrackData track in tracks)
            if (track.enabled)
                enabledTracks.Add(track);

        return enabledTracks;
    }

    public List<TrackData> getUnlockedTracks()
    {
        List<TrackData> unlockedTracks = new List<TrackData>();

        foreach (TrackData track in getEnabledTracks())
            if (track.unlocked)
                unlockedTracks.Add(track);

        return unlockedTracks;
    }

    public List<TrackData> getEnabledLeaderboardTracks()
    {
        List<TrackData> leaderboardTracks = new List<TrackData>();

        foreach (TrackData track in getEnabledTracks())
            if (track.leaderboardId != String.Empty)
                leaderboardTracks.Add(track);

        return leaderboardTracks;
    }
}

public class UnknownTrack : Exception
{
    /// <summary>
    /// Uses the default exception message; the missing id is kept here for handlers.
    /// </summary>
    public int trackId { get; private set; }

    public UnknownTrack(int trackId)
    {
        this.trackId = trackId;
    }
}

public class UnknownTrackScene : Exception
{
    public string sceneName { get; private set; }
    public override string Message { get { return "Uknown track \"" + sceneName + "\""; } }

    public UnknownTrackScene(string sceneName)
    {
        this.sceneName = sceneName;
    }
}
