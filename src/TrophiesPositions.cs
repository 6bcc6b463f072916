/*
 * Serializable record of world and national rank and player counts, saved under the fixed object
 * id trophiesPositions.
 */
using System;
using UnityEngine;

[Serializable]
public class TrophiesPositions : ISaveable
{
    public uint worldRank;
    public uint nationalRank;
    
    public uint worldPlayers;
    public uint nationalPlayers;

    public string GetObjectId()
    {
        return "trophiesPositions";
    }
}
