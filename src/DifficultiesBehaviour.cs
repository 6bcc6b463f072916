/*
 * Looks up a configured difficulty by id with a linear scan over the inspector array, and wraps
 * that difficulty's track price in a TrackPrice.
 */
using System;
using UnityEngine;

public class DifficultiesBehaviour: MonoBehaviour {
    public Difficulty[] difficulties;

    public Difficulty getDifficulty(uint difficultyId) {
        foreach(Difficulty level in difficulties) {
            if(level.id == difficultyId) { return level; }
        }
        // No match throws UnknownDifficulty rather than returning null, and GetTrackPrice lets
        // that exception through. If several entries share an id, the first in array order wins.
        throw new UnknownDifficulty(difficultyId);
    }

    public TrackPrice GetTrackPrice(uint difficultyId) {
        Difficulty difficulty = getDifficulty(difficultyId);
        return new TrackPrice(difficulty.trackPrice);
    }
}

public class UnknownDifficulty: System.Exception {
    private uint difficultyId;

    public UnknownDifficulty(uint difficultyId) {
        this.difficultyId = difficultyId;
    }

    public override string ToString() {
        return string.Format("UnknownDifficulty {0}", difficultyId);
    }
}
