/*
 * Shows a race time with a background chosen by flags. A false time gets the error color;
 * otherwise a penalty gets the penalty color and a warning. falseTime wins when both are set.
 */
using UnityEngine;

public class DrawRaceTime : DrawTimeController
{
    public RaceTimeBehaviour raceTime;

    public void DrawTime(float seconds, bool falseTime = false, bool penaltyTime = false)
    {
        Color background = Formula.Colors.color.Background;
        bool showWarning = false;

        if (falseTime) {
            background = Formula.Colors.color.Error;
        } else if (penaltyTime) {
            background = Formula.Colors.color.Penalty;
            showWarning = true;
        }

        raceTime.SetBackground(background);
        raceTime.SetTime(new TrackTime(seconds));
        raceTime.ToggleWarning(showWarning);
    }
}
