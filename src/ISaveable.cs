/// <summary>
/// Objects GameSettings stores in files; the id names the file in the profile folder.
/// </summary>
public interface ISaveable
{
	string GetObjectId();
}
