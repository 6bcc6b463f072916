/*
 * Throttles penalties. The first notice fires the handler, and each later notice fires only when
 * at least repeatRate seconds have passed since the last notice that fired.
 */
namespace Penalty
{
public delegate void PenaltyHandler();

public class PenaltyWatcher
{

    public event PenaltyHandler penaltyHandler;

    private Milliseconds lastPenalty;
    private Milliseconds repeatRate;

    public PenaltyWatcher(float repeatRate = 1)
    {
        // A null lastPenalty marks that no notice has fired yet, and the first notice then fires
        // at once.
        lastPenalty = null;
        this.repeatRate = Milliseconds.fromFloat(repeatRate);
    }

    public bool isPenaltyTriggered()
    {
        return lastPenalty != null;
    }

    public void notice(float timestamp = 0)
    {
        Milliseconds timeStamp = Milliseconds.fromFloat(timestamp);
        if (!isPenaltyTriggered()) {
            OnPenalty();
            lastPenalty = timeStamp;
        } else {
            // With repeatRate 1 (1000 ms), firing at 2.0 s blocks 2.5 s and fires again at 3.0 s.
            // lastPenalty also updates when no handler is attached, so unwatched notices still
            // start the wait. A timestamp earlier than lastPenalty wraps the unsigned difference
            // to a large value, which passes.
            if (timeStamp.count - lastPenalty.count >= repeatRate.count) {
                OnPenalty();
                lastPenalty = timeStamp;
            }
        }
    }

    protected void OnPenalty()
    {
        if (penaltyHandler != null) {
            penaltyHandler();
        }
    }

}
}
