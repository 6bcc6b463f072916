/*
 * Resolves nationalities by id, falls back to a blank flag when an id is unknown, and returns a
 * sorted copy of the list in which the default nationality comes first.
 */
using System;
using UnityEngine;

public class NationalitiesListBehaviour: MonoBehaviour {
    public Nationality[] nationalities;
    public Sprite blankNationalityFlag;
    public uint defaultNationalityId = 1;

    public Nationality getNationality(uint nationalityId) {
        foreach(Nationality nationality in nationalities) {
            if (nationality.id == nationalityId) { return nationality; }
        }
        throw new UnknownNationality(nationalityId);
    }

    public Sprite getFlag(uint nationalityId) {
        try {
            return getNationality(nationalityId).flag;
        }
        catch(UnknownNationality) {
            return blankNationalityFlag;
        }
    }

    public Nationality[] getAll() {
        // Sorting a clone leaves the inspector array's order untouched for other callers.
        Nationality[] nationalities = this.nationalities.Clone() as Nationality[];
        // The default id sorts ahead of everything and the rest sort by code. Example: with
        // default id 1, entries (3, "AT"), (1, "PL"), (2, "DE") come out as ids 1, 3, 2.
        Array.Sort(nationalities, delegate(Nationality x, Nationality y) {
            if(x.id == y.id) { return 0; }
            if(x.id == defaultNationalityId) { return -1; }
            if(y.id == defaultNationalityId) { return 1; }
            return x.code.CompareTo(y.code);
        });
        return nationalities;
    }
}

class UnknownNationality : Exception {

    public UnknownNationality(uint nationalityId) {
        this.nationalityId = nationalityId;
    }

    public uint nationalityId { get; private set; }
}
