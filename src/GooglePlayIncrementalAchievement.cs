/*
 * Sends progress through PlayGamesPlatform.IncrementAchievement, casting increment to a whole step
 * count (2.9 becomes 2), and keeps the base report wait.
 */
using System;
using GooglePlayGames;

public class GooglePlayIncrementalAchievement<DataType> : GooglePlayAchievement<DataType>
{
    public GooglePlayIncrementalAchievement(string id, float increment, Func<DataType, bool> isCompleted)
        : base(id, increment, isCompleted) {}

    protected override void sent()
    {
        PlayGamesPlatform.Instance.IncrementAchievement(id, (int)increment, onSent);
    }
}
