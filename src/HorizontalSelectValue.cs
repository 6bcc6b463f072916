/// <summary>
/// One option of a horizontal select: its shown label and its integer value.
/// </summary>
[System.Serializable]
public class HorizontalSelectValue
{
	public string label;
	public int value;
}
