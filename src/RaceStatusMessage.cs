/// <summary>
/// Holds the fixed text labels for race results, plus an empty label, as shared static strings.
/// </summary>
public class RaceStatusMessage
{
	public static string raceCompleted = "RACE COMPLETED";
	public static string personalRecord = "PERSONAL RECORD!";
	public static string worldRecord = "WORLD RECORD!";
	public static string disqualification = "DISQUALIFICATION";
	public static string labelNew = "NEW";
	public static string labelEmpty = string.Empty;
}
