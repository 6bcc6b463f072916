/*
 * Serializable plain data for one difficulty: identity, two sprites, a trophy requirement and two
 * prices.
 */
using System;
using UnityEngine;

[Serializable]
public class Difficulty
{
    public uint id;
    public string name;
    public Sprite background;
    public Sprite pressed;
    public uint trophyRequirement;
    public uint difficultyPrice;
    public uint trackPrice;
}
