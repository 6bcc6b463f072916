/*
 * Wraps one achievement. match runs the supplied predicate on game data, and the report coroutine
 * sends progress through Social.ReportProgress. It then yields each frame until the onSent
 * callback sets complete, whether the send succeeded or not, so subclasses only change how
 * progress is sent.
 */
using GooglePlayGames;
using System;
using System.Collections;
using UnityEngine;

public class GooglePlayAchievement<DataType>
{
    protected string id;
    protected float increment;
    protected Func<DataType, bool> isCompleted;
    protected bool complete;

    public GooglePlayAchievement(string id, float increment, Func<DataType, bool> isCompleted)
    {
        this.id = id;
        this.increment = increment;
        this.isCompleted = isCompleted;
        this.complete = false;
    }

    public bool match(DataType data)
    {
        return isCompleted(data);
    }

    protected virtual void sent()
    {
        Social.ReportProgress(id, increment, onSent);
    }

    protected virtual void onSent(bool success)
    {
        complete = true;
    }

    /// <summary>
    /// The check comes after the first yield, so report always waits at least one frame, even if
    /// the callback has already fired.
    /// </summary>
    public IEnumerator report()
    {
        sent();
        do
        {
            yield return null;
        }
        while (false == complete);
    }
}
