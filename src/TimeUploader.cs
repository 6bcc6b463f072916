/// <summary>
/// Read-only bundle of what a time upload needs: the track, the total in milliseconds, the split
/// times, earned trophies and a ghost string, matching the arguments of the leaderboards'
/// UploadTime.
/// </summary>
public class TimeUploader
{
    public TimeUploader(
        TrackData track,
        long totalMilliseconds,
        long[] splits, 
        TrophyData[] rewards,
        string ghost)
    {
        this.track = track;
        this.totalMilliseconds = totalMilliseconds;
        this.splits = splits;
        this.rewards = rewards;
        this.ghost = ghost;
    }

    public TrackData track { get; private set; }

    public long totalMilliseconds { get; private set; }

    public long[] splits { get; private set; }

    public TrophyData[] rewards { get; private set; }

    public string ghost { get; private set; }
}
