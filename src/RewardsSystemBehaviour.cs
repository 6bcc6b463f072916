/*
 * Builds the race's reward pipeline and applies it when a race ends. Start loads the rewards for
 * the track's difficulty. Update then creates, once each, a trophy matcher from the best time and
 * trophy times, a resolver joining that matcher to a factory over the reward values, and a
 * RewardsSystem for the current player. On a valid RaceEnd event the system gets the race time and
 * the player is saved. ResolveRewards lists beaten trophies with their coins.
 */
using Race;
using System.Collections.Generic;
using UnityEngine;

public class RewardsSystemBehaviour : MonoBehaviour
{
    public PlayerBehaviour player;
    public RaceBehaviour race;
    public EndRaceManager endRace;
    public RewardsListBehaviour rewards;

    private TrophyMatcher matcher;
    private RewardResolver resolver;
    private RewardsSystem system;

    private Dictionary<TrophyType, Reward> rewardsByTrophyTypes = null;

    void Start()
    {
        uint difficultyId = race.getDifficultyId();
        rewardsByTrophyTypes = rewards.getRewardsByTrophyTypesForDifficulty(difficultyId);
    }

    void Update()
    {
        // Order matters: the resolver reads matcher and the system reads resolver, so each is
        // built after the one it depends on within this method.
        if (null == matcher)
        {
            TrackTime bestTime = race.getBestTime();
            TrackTrophyTimes times = race.getTrophyTimes();
            matcher = InitMatcher(bestTime, times);
        }

        if (null == resolver)
        {
            resolver = InitResolver();
        }

        if (null == system)
        {
            Race.Player current = player.getPlayer();
            system = InitSystem(current);
        }
    }

    public TrophyMatcher InitMatcher(TrackTime bestTime, TrackTrophyTimes times)
    {
        return new BeatenTrophiesMatcher(bestTime, times);
    }

    public RewardResolver InitResolver()
    {
        RewardValues values = new InMemoryRewardValues(rewardsByTrophyTypes);
        RewardFactory factory = new TrophiesRewardFactory(values);
        return new TrophyRewardResolver(matcher, factory);
    }

    public RewardsSystem InitSystem(Race.Player player)
    {
        return new RewardsSystem(player, resolver);
    }

    void OnEnable()
    {
        // A new delegate for the same method compares equal, so the matching line in OnDisable
        // removes this subscription.
        endRace.RaceEnd += new EndRaceManager.RaceEndEventHandler(onRaceEnd);
    }

    void OnDisable()
    {
        endRace.RaceEnd -= new EndRaceManager.RaceEndEventHandler(onRaceEnd);
    }

    public void onRaceEnd(RaceEndEventArgs data)
    {
        // The race end is ignored before Update has built the system, or when the time is not
        // valid.
        if (null != system &&
            data.isValidTime)
        {
            system.onRaceEnd(data.raceTime);
            player.Persist();
        }
    }

    public TrophyData[] ResolveRewards(TrackTime raceTime)
    {
        List<TrophyData> trophiesData = new List<TrophyData>();

        BeatenTrophies trophies = matcher.matchByTime(raceTime);
        foreach (Trophy trophy in trophies.asList())
        {
            // Every beaten trophy type must be in the difficulty's map, or the indexer throws
            // KeyNotFoundException. Beating Bronze and Silver gives two entries, each carrying its
            // type's currency.
            uint coins = rewardsByTrophyTypes[trophy.type].currency;
            trophiesData.Add(new TrophyData(trophy.type, coins));
        }

        return trophiesData.ToArray();
    }
}

public class TrophyData
{
    public TrophyData(TrophyType type, uint coins)
    {
        this.type = type;
        this.coins = coins;
    }

    public TrophyType type { get; private set; }
    public uint coins { get; private set; }

    public override string ToString()
    {
        return string.Format("{0}: {1}", type, coins);
    }
}
