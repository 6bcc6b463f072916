/*
 * Fills one leaderboard row view from a LeaderboardRow, looking up the flag sprite by nationality
 * number, and colors its background by row parity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardRowBehaviour : MonoBehaviour
{
    public Text placement;
    public Text nickname;
    public Text points;
    public Image nationality;
    public Image background;

    public Color OddBackground;
    public Color EvenBackground;

    public void SetValues(LeaderboardRow row, NationalitiesListBehaviour nationalitiesList)
    {
        placement.text = String.Format("{0}.", row.placement);
        nickname.text = row.nickname;
        points.text = row.GetValue();
        nationality.sprite = nationalitiesList.getFlag(row.nationality);
        // Nationality 0 tints the flag black; any other value leaves it untinted.
        nationality.color = row.nationality == 0 ? Color.black : Color.white;
    }

    public void SetBackground(bool isOdd)
    {
        background.color = isOdd ? OddBackground : EvenBackground;
    }
}
