using System;
using UnityEngine;

/// <summary>
/// Reward prizes depending from difficulties
/// </summary>
[Serializable]
public class RewardDefinition {

    /// <summary>
    /// Unity serializes these public fields by name; renaming one loses its stored value.
    /// </summary>
    public uint difficultyId;
    public TrophyType type;

    public uint currency;
    public uint trophies;

}
