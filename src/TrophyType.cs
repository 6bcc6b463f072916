/// <summary>
/// Trophy tiers Bronze through Platinum are 0 to 3 and Empty is 4. First is another name for
/// Bronze.
/// </summary>
public enum TrophyType
{
	Bronze = 0,
	Silver = 1,
	Gold = 2,
	Platinum = 3,
	Empty = 4,
	First = Bronze
}
