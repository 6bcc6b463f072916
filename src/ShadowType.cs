/// <summary>
/// Kind of recorded ghost; ShadowTypeTranslation turns it into the ghost file key.
/// </summary>
public enum ShadowType
{
	Platinum,
	Gold,
	Silver,
	Bronze,
	PlayerBest,
	NationalBest,
	WorldBest
}
