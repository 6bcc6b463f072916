/*
 * Chooses where leaderboard data comes from. Global and local boards both use a points provider
 * backed by the Api singleton fetched in Awake. A track board uses the server when the track is
 * known and the Api reports authentication. Otherwise it falls back to a bundled text asset picked
 * from a fixed number of backups.
 */
using UnityEngine;
using NordaVel;
using NordaVel.Engine;

public class LeaderboardsListBehaviour : MonoBehaviour
{
    public string @global;
    public string local;
    public string track;

    public TracksListBehaviour tracksList;

    protected Api server;

    private void Awake()
    {
        server = Singleton<Api>.GetInstance();
    }

    private LeaderboardProvider createTextProvider(string leaderboard)
    {
        TextAsset asset = Resources.Load("Leaderboards/" + leaderboard, typeof(TextAsset)) as TextAsset;
        return new TextAssetLeaderboardProvider(asset.text);
    }

    private LeaderboardProvider createGooglePlayProvider(string leaderboardId)
    {
        return new GooglePlayLeaderboardProvider(leaderboardId);
    }

    private LeaderboardProvider createServerProvider(uint trackId)
    {
        return new ApiLeaderboardProvider(server, trackId);
    }

    public LeaderboardProvider getGlobalProvider()
    {
        return createMultiplayerProvider();
    }

    public LeaderboardProvider getLocalProvider()
    {
        return createMultiplayerProvider();
    }

    protected LeaderboardProvider createMultiplayerProvider()
    {
        return new PointsLeaderboardProvider(server);
    }

    public LeaderboardProvider getTrackProvider(int trackId)
    {
        TrackData trackData = null;
        try
        {
            trackData = tracksList.getTrack(trackId);
        }
        catch (UnknownTrack ex)
        {
            Debug.LogWarning(ex.Message);
        }

        LeaderboardProvider provider;

        if (trackData != null && server.authenticated)
        {
            provider = createServerProvider((uint)trackData.id);
        }
        else
        {
            byte numberOfBackups = 2; // Backups count, indexed from 1
            // Ids map onto backups 1 and 2. trackId 3 leaves remainder 1, giving the name track
            // followed by 1. trackId 4 leaves remainder 0, which is replaced by 2.
            string textLeaderboard = track + ((trackId % numberOfBackups == 0) ? numberOfBackups : trackId % numberOfBackups);
            provider = createTextProvider(textLeaderboard);
        }

        return provider;
    }
}
