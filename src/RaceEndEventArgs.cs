/*
 * Fixed snapshot of a finished race, passed to RaceEnd handlers. It holds the times, whether the
 * time counts and whether it beats the best, and world and national ranks before and after. It
 * also holds the player counts, the flag, and trophy and coin totals before and after. Everything
 * is set once in the constructor, and the setters are private.
 */
using System;
using UnityEngine;

public class RaceEndEventArgs : EventArgs
{
    /// <summary>
    /// The arguments are not in property order: the four rank arguments come before the two player
    /// counts, and the rank parameter names drop the Rank suffix of their properties.
    /// </summary>
    public RaceEndEventArgs(
        TrackTime bestTime,
        TrackTime raceTime,
        bool isValidTime,
        bool isBetterTime,
        TrackRank worldBefore ,
        TrackRank worldAfter,
        TrackRank nationalBefore,
        TrackRank nationalAfter,
        uint worldPlayers,
        uint nationalPlayers,
        Sprite nationalFlag,
        uint trophiesBefore,
        uint trophiesAfter,
        uint coinsBefore,
        uint coinsAfter
    )
    {
        this.bestTime = bestTime;
        this.raceTime = raceTime;
        this.isValidTime = isValidTime;
        this.isBetterTime = isBetterTime;
        this.worldBeforeRank = worldBefore;
        this.worldAfterRank = worldAfter;
        this.nationalBeforeRank = nationalBefore;
        this.nationalAfterRank = nationalAfter;
        this.worldPlayers = worldPlayers;
        this.nationalPlayers = nationalPlayers;
        this.nationalFlag = nationalFlag;
        this.trophiesBefore = trophiesBefore;
        this.trophiesAfter = trophiesAfter;
        this.coinsBefore = coinsBefore;
        this.coinsAfter = coinsAfter;
    }

    public TrackTime bestTime { get; private set; }

    public TrackTime raceTime { get; private set; }

    /// <summary>
    /// RewardsSystemBehaviour applies no rewards when this is false.
    /// </summary>
    public bool isValidTime { get; private set; }

    public bool isBetterTime { get; private set; }

    public TrackRank worldBeforeRank { get; private set; }

    public TrackRank worldAfterRank { get; private set; }

    public TrackRank nationalBeforeRank { get; private set; }

    public TrackRank nationalAfterRank { get; private set; }

    public uint worldPlayers { get; private set; }

    public uint nationalPlayers { get; private set; }

    public Sprite nationalFlag { get; private set; }

    public uint trophiesBefore { get; private set; }

    public uint trophiesAfter { get; private set; }

    public uint coinsBefore { get; private set; }

    public uint coinsAfter { get; private set; }
}
