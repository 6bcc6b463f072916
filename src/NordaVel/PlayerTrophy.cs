/*
 * Counts one kind of trophy: earned is the running total, pending is the part added since the last
 * Seen, and seen is the difference.
 */
using System;

namespace NordaVel
{

[Serializable]
public class PlayerTrophy
{

    public uint earned {get; private set;}
    public uint pending {get; private set;}

    public uint seen {
        get {
            // The uint difference wraps when pending exceeds earned, and the int cast turns it
            // negative, so earned 2 and pending 5 gives -3, which is clamped to 0.
            int value = (int)(earned - pending);
            return (uint)(value < 0 ? 0 : value);
        }
    }

    public PlayerTrophy(uint earned, uint pending = 0)
    {
        this.earned = earned;
        this.pending = pending;
    }

    public void Add(uint addition)
    {
        earned += addition;
        pending += addition;
    }

    public void Seen()
    {
        pending = 0;
    }

    public static implicit operator uint(PlayerTrophy self)
    {
        return self.earned;
    }

}

}
