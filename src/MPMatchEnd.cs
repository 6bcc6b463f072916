/*
 * Carries the result of a multiplayer match to UI listeners. MultiplayerEndEvent is a serializable
 * UnityEvent, so handlers can be wired in the Inspector. MultiplayerEndData holds the placement,
 * before and after values for coins, fuel and world and national ranks, the player counts and the
 * flag sprite.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable] public class MultiplayerEndEvent : UnityEvent<MultiplayerEndData> { }

[Serializable]
public class MultiplayerEndData
{
    /// <summary>
    /// The fields are public on a Serializable class so Unity can serialize them, and the
    /// constructor only fills each one.
    /// </summary>
    public MultiplayerEndData(
        TrackRank placement,
        uint coinsBefore,
        uint coinsAfter,
        uint fuelBefore, 
        uint fuelAfter,
        TrackRank worldBefore,
        TrackRank worldAfter,
        ulong worldPlayers,
        TrackRank nationalBefore,
        TrackRank nationalAfter,
        ulong nationalPlayers,
        Sprite nationalFlag
    ) {
        this.placement = placement;
        this.coinsBefore = coinsBefore;
        this.coinsAfter = coinsAfter;
        this.fuelBefore = fuelBefore;
        this.fuelAfter = fuelAfter;
        this.worldBefore = worldBefore;
        this.worldAfter = worldAfter;
        this.worldPlayers = worldPlayers;
        this.nationalBefore = nationalBefore;
        this.nationalAfter = nationalAfter;
        this.nationalPlayers = nationalPlayers;
        this.nationalFlag = nationalFlag;
    }

    public TrackRank placement;

    public uint coinsBefore;
    public uint coinsAfter;

    public uint fuelBefore;
    public uint fuelAfter;

    public TrackRank worldBefore;
    public TrackRank worldAfter;
    public ulong worldPlayers;

    public TrackRank nationalBefore;
    public TrackRank nationalAfter;
    public ulong nationalPlayers;

    public Sprite nationalFlag;

    /// <summary>
    /// After minus before, cast to int so that a loss comes out negative: fuelBefore 10 and
    /// fuelAfter 7 give -3, and coins works the same way.
    /// </summary>
    public int fuel { get { return (int)fuelAfter - (int)fuelBefore; } }
    public int coins { get { return (int)coinsAfter - (int)coinsBefore; } }
}
