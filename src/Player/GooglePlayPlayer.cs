/*
 * Keeps an online player's currency, trophies, unlocked track ids, tutorial state and advert flag
 * in memory behind the Race.Player interface. The id comes from the Api singleton's external id,
 * and isOffline is false.
 */
using System.Collections.Generic;
using System.Linq;
using NordaVel;
using NordaVel.Engine;

namespace Player
{
public class GooglePlayPlayer : Race.Player
{

    uint currency;
    Trophies trophies;
    int[] unlockedTracks;
    Formula.Tutorial tutorial;
    bool showAdverts;

    public GooglePlayPlayer(
        uint currency, Trophies trophies, int[] unlockedTracks,
        Formula.Tutorial tutorial, bool showAdverts
    )
    {
        this.currency = currency;
        this.trophies = trophies;
        this.unlockedTracks = unlockedTracks;
        this.tutorial = tutorial;
        this.showAdverts = showAdverts;
    }

    /// <summary>
    /// A new player starts with no currency, empty trophies, tutorial 0, adverts shown, and the ids
    /// of the given tracks.
    /// </summary>
    public static GooglePlayPlayer NewPlayer(List<TrackData> unlockedTracks)
    {
        int[] ids = unlockedTracks.Select(track => track.id).ToArray();
        return new GooglePlayPlayer(0, Trophies.CreateEmpty(), ids, new Formula.Tutorial(0), true);
    }

    public string getId()
    {
        return Singleton<Api>.GetInstance().GetExternalId();
    }

    public uint getCurrency()
    {
        return currency;
    }

    /// <summary>
    /// Counts earned trophies across all four tiers, pending ones included.
    /// </summary>
    public uint getCups()
    {
        return trophies.total;
    }

    /// <summary>
    /// Returns the stored array itself. Edits to it change this player, but an array fetched before
    /// addUnlockedTrack does not see the added id.
    /// </summary>
    public int[] getUnlockedTracks()
    {
        return unlockedTracks;
    }

    public Formula.Tutorial getTutorial()
    {
        return tutorial;
    }

    public bool getShowAdverts()
    {
        return showAdverts;
    }

    public void disableAdverts()
    {
        showAdverts = false;
    }

    /// <summary>
    /// Trophies from a reward are added as pending, so Trophies.hasPendings becomes true.
    /// </summary>
    public void award(Race.Reward reward)
    {
        currency += reward.currency;
        trophies.Add(reward);
    }

    /// <summary>
    /// Callers must keep price within currency, because the unsigned balance wraps to a huge value
    /// otherwise.
    /// </summary>
    public void pay(uint price)
    {
        currency -= price;
    }

    public void addCurrency(uint amount)
    {
        currency += amount;
    }

    /// <summary>
    /// Builds a new array one element longer; nothing checks for duplicates, so adding an id twice
    /// stores it twice.
    /// </summary>
    public void addUnlockedTrack(int trackId)
    {
        List<int> ids = new List<int>(unlockedTracks);
        ids.Add(trackId);
        unlockedTracks = ids.ToArray();
    }

    public bool isOffline()
    {
        return false;
    }

}
}
