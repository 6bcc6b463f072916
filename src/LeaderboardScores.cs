/*
 * Holds the rows of a leaderboard plus a separately stored player row, which stays null until
 * SetPlayerRow is called. The object starts in a loading state that only Loaded clears. Sort
 * reorders the rows using LeaderboardRow's own comparison.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardScores
{
    private List<LeaderboardRow> rows;
    private LeaderboardRow player;

    public bool isLoading { get; private set; }

    public LeaderboardScores()
    {
        rows = new List<LeaderboardRow>();
        player = null;
        isLoading = true;
    }

    public List<LeaderboardRow> getRows()
    {
        // Returns the internal list itself, so changes made by a caller alter this object's rows.
        return rows;
    }

    public void AddRow(LeaderboardRow row)
    {
        rows.Add(row);
    }

    public LeaderboardRow GetPlayerRow()
    {
        return player;
    }

    public void SetPlayerRow(LeaderboardRow player)
    {
        this.player = player;
    }

    public void Loaded()
    {
        isLoading = false;
    }

    public void Sort()
    {
        // List.Sort is not stable, so rows that CompareTo reports as equal may swap places.
        rows.Sort(Comparer);
    }

    private int Comparer(LeaderboardRow x, LeaderboardRow y)
    {
        return x.CompareTo(y);
    }

}
