/// <summary>
/// Holds a track's national and world record times as serializable floats.
/// </summary>
[System.Serializable]
public class TrackRecordTimes
{
    public float national;
    public float world;

    public TrackRecordTimes(float national, float world)
    {
        this.national = national;
        this.world = world;
    }
}
