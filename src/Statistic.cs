using NordaVel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Statistic : ISaveable, ICloneable {
    private string roundId;
    private float topSpeed;
    private float startReaction;
    private Dictionary<int, float> gapTimes = new Dictionary<int, float>();
    private List<int> gapTimePositions = new List<int>();
    private List<float> gapTimeTimes = new List<float>();

    public Statistic(string id) {
        roundId = id;
        RoundId = id;
    }

    /**
   * Actual race round finish time. 
   */
    public float RoundTime {
            get;
            set;
    }

    public string RoundId {
        get;
        set;
    }
    
    /**
     * Actual race start reaction time
     */
    public float StartReaction {
        get;
        set;
    }
    
    /**
     * Actual race top speed
     */
    public float TopSpeed {
            get {
                return topSpeed;
            }
            set {
                // Only larger values are stored, so the property keeps the maximum speed seen; it
                // cannot be lowered.
                if (value > topSpeed) {
                    topSpeed = value;
                }
            }
    }

    /**
     * The returned values depends on user settings.
     */
    public float TopSpeedInKmh {
            get {
            // Kmh returns the stored value as is; otherwise it is multiplied by 1.609344,
            // taking the value as miles per hour.
            if (GameSettings.settings.SpeedUnit == DashBoard.Unit.Kmh) {
                return topSpeed;
            } else {
                return topSpeed * 1.609344f;
            }
        }
    }

    /**
     * Return actual race track Id
     */
    public string GetRoundId() {
        return roundId;
    }

    /**
   * Get time between car on position and the firts car.
   */
    public float GetGapTime(int position) {
        float value;
        if (gapTimes.TryGetValue(position, out value)) {
            return value;
        }
        // -1 marks a position with no recorded gap time.
        return -1;
    }

    public uint WorldRank {
        get;
        set;
    }

    public uint NationalRank {
        get;
        set;
    }

    /**
     * The best RoundTime on the server
     */
    public float WorldRecord {
        get;
        set;
    }

    public float NationalRecord {
        get;
        set;
    }

    public void SetGapTime(int position, float time) {
        // Removing first lets the value be replaced without Add throwing on a duplicate key.
        if (gapTimes.ContainsKey(position)) {
            gapTimes.Remove(position);
        }
        gapTimes.Add(position, time);
    }

    public string GetObjectId() {
        return "playerStats-" + roundId;
    }

    /**
   * Handle deserialization automatically.
   */
    public void OnAfterDeserialize() {
        // Pairs are rebuilt from the parallel lists; extra entries in the longer list are dropped.
        gapTimes = new Dictionary<int, float>();
        for (int i = 0; i != Math.Min(gapTimePositions.Count, gapTimeTimes.Count); i++) {
            gapTimes.Add(gapTimePositions[i], gapTimeTimes[i]);
        }
    }

    /**
   * Handle serialization automatically.
   */
    public void OnBeforeSerialize() {
        gapTimePositions.Clear();
        gapTimeTimes.Clear();

        foreach (KeyValuePair<int, float> pair in gapTimes) {
            gapTimePositions.Add(pair.Key);
            gapTimeTimes.Add(pair.Value);
        }
    }

    public IDictionary<int, float> GapTimes {
        get {
            return gapTimes;
        }
    }

    /**
     * Get all the listed times in milliseconds.
     */
    public long[] GetGapTimes() {
        return (
            from x in GapTimes.Values
            select new TrackTime(x).ToMilliseconds()
        ).ToArray();
    }

    /**
     * Return standart times based on a type of reference
     */
    public TrackTime GetRecordTime(ShadowType type) {
        switch (type) {
            case ShadowType.PlayerBest:
                return new TrackTime(this.RoundTime);
            case ShadowType.WorldBest:
                return new TrackTime(this.WorldRecord);
            case ShadowType.NationalBest:
                return new TrackTime(this.NationalRecord);
            default:
                return TrackTime.createEmpty();
        }
    }

    public object Clone() {
        // A shallow copy: the gap time dictionary and lists are shared with the original.
        return this.MemberwiseClone();
    }
}
