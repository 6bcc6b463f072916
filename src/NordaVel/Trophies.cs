/*
 * Groups the four trophy tiers and sums them, so callers see one total count and one count of
 * trophies still pending.
 */
using System;

namespace NordaVel
{

[Serializable]
public class Trophies
{

    public PlayerTrophy bronze {get; private set;}
    public PlayerTrophy silver {get; private set;}
    public PlayerTrophy gold {get; private set;}
    public PlayerTrophy platinum {get; private set;}

    /// <summary>
    /// Each cast uses PlayerTrophy's implicit conversion, which yields earned, so pending plays no
    /// part in the total.
    /// </summary>
    public uint total {
        get {
            return (uint)bronze + (uint)silver + (uint)gold + (uint)platinum;
        }
    }

    public uint pendings {
        get {
            return bronze.pending + silver.pending + gold.pending + platinum.pending;
        }
    }

    /// <summary>
    /// Stays true after any non-zero reward until every tier with pending trophies has had Seen
    /// called.
    /// </summary>
    public bool hasPendings {
        get {
            return 0 < pendings;
        }
    }

    public Trophies(
        PlayerTrophy bronze,
        PlayerTrophy silver,
        PlayerTrophy gold,
        PlayerTrophy platinum
    )
    {
        this.bronze = bronze;
        this.silver = silver;
        this.gold = gold;
        this.platinum = platinum;
    }

    public static Trophies CreateEmpty()
    {
        return new Trophies(
            new PlayerTrophy(0, 0),
            new PlayerTrophy(0, 0),
            new PlayerTrophy(0, 0),
            new PlayerTrophy(0, 0)
        );
    }

    /// <summary>
    /// Copies both earned and pending for each tier from the server data, so trophies that were
    /// pending there stay pending here.
    /// </summary>
    public static Trophies CreateFromServer(UserTrophiesResponseData data)
    {
        return new Trophies(
            new PlayerTrophy(data.bronze.earned, data.bronze.pending),
            new PlayerTrophy(data.silver.earned, data.silver.pending),
            new PlayerTrophy(data.gold.earned, data.gold.pending),
            new PlayerTrophy(data.platinum.earned, data.platinum.pending)
        );
    }

    /// <summary>
    /// Each tier's earned and pending rise by that tier's reward count; with bronze 3/0 and a
    /// reward of 2 bronze, bronze becomes 5 earned and 2 pending.
    /// </summary>
    public void Add(Race.Reward reward)
    {
        bronze.Add(reward.bronze);
        silver.Add(reward.silver);
        gold.Add(reward.gold);
        platinum.Add(reward.platinum);
    }

}
}
