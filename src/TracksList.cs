/// <summary>
/// Looks up the TrackData that belongs to a scene name.
/// </summary>
public interface TracksList
{
	TrackData getTrackByScene(string sceneName);
}
