/*
 * Turns a finished race time into a reward. A resolver matches the time against trophies, a
 * factory sums the reward value of each beaten trophy, and the rewards system hands the result to
 * the player. A Reward's values cannot be set from outside, and combining two rewards returns a
 * new object. No award is given when no trophy is beaten.
 */
using System;

namespace Race
{
    public class Reward
    {
        public uint currency { get; private set; }
        public uint cups { get; private set; }
        public uint bronze { get; private set; }
        public uint silver { get; private set; }
        public uint gold { get; private set; }
        public uint platinum { get; private set; }

        public Reward(uint currency, uint bronze, uint silver, uint gold, uint platinum)
        {
            this.currency = currency;
            this.bronze = bronze;
            this.silver = silver;
            this.gold = gold;
            this.platinum = platinum;
        }

        /// <summary>
        /// Adds the fields pair by pair into a new Reward and leaves both operands unchanged. For
        /// example, 100 currency with 1 bronze plus 50 currency with 1 silver gives 150 currency, 1
        /// bronze and 1 silver.
        /// </summary>
        public Reward AddReward(Reward addition)
        {
            uint newCurrency = this.currency + addition.currency;
            uint newBronze = this.bronze + addition.bronze;
            uint newSilver = this.silver + addition.silver;
            uint newGold = this.gold + addition.gold;
            uint newPlatinum = this.platinum + addition.platinum;

            return new Reward(newCurrency, newBronze, newSilver, newGold, newPlatinum);
        }

        public static Reward CreateEmpty()
        {
            return new Reward(0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Puts the count into the field for the given trophy type. A type outside the four listed
        /// yields an empty reward, so the currency is dropped too.
        /// </summary>
        public static Reward CreateSingleTrophy(uint currency, uint count, TrophyType trophy)
        {
            switch (trophy)
            {
                case TrophyType.Bronze:
                    return new Reward(currency, count, 0, 0, 0);
                case TrophyType.Silver:
                    return new Reward(currency, 0, count, 0, 0);
                case TrophyType.Gold:
                    return new Reward(currency, 0, 0, count, 0);
                case TrophyType.Platinum:
                    return new Reward(currency, 0, 0, 0, count);
                default:
                    return CreateEmpty();
            }
        }


    }

    public class RewardsSystem
    {
        private Player player;
        private RewardResolver resolver;

        public RewardsSystem(Player player, RewardResolver resolver)
        {
            this.player = player;
            this.resolver = resolver;
        }

        /// <summary>
        /// A null time throws. A null reward from the resolver means nothing was earned, so the
        /// player is left untouched.
        /// </summary>
        public void onRaceEnd(TrackTime raceTime)
        {
            if (raceTime == null)
                throw new ArgumentNullException("raceTime");

            Reward reward = resolver.resolveReward(raceTime);
            if (reward == null)
                return;

            player.award(reward);
        }
    }

    public class TrophiesRewardFactory : RewardFactory
    {
        private RewardValues rewardValues;

        public TrophiesRewardFactory(RewardValues rewardValues)
        {
            this.rewardValues = rewardValues;
        }

        /// <summary>
        /// Starts from an empty reward and adds the configured value for each beaten trophy, so two
        /// beaten trophies give the sum of their two values.
        /// </summary>
        public Reward rewardForTrophies(BeatenTrophies trophies)
        {
            Reward summedReward = Reward.CreateEmpty();

            foreach (Trophy trophy in trophies.asList())
            {
                summedReward = summedReward.AddReward( 
                    this.rewardValues.findReward(trophy.type)
                );
            }

            return summedReward;
        }
    }

    public class TrophyRewardResolver : RewardResolver
    {
        private TrophyMatcher matcher;
        private RewardFactory factory;

        public TrophyRewardResolver(TrophyMatcher matcher, RewardFactory factory)
        {
            this.factory = factory;
            this.matcher = matcher;
        }

        /// <summary>
        /// Returns null instead of an empty reward when no trophy is beaten, and that null is what
        /// makes RewardsSystem skip the award.
        /// </summary>
        public Reward resolveReward(TrackTime raceTime)
        {
            BeatenTrophies beatenTrophies = matcher.matchByTime(raceTime);
            if (beatenTrophies.isEmpty())
                return null;

            return factory.rewardForTrophies(beatenTrophies);
        }
    }

    public class UnmappedTrophyTypeException : Exception
    {
        public UnmappedTrophyTypeException()
        {
        }

        public UnmappedTrophyTypeException(string message) :
            base(message)
        {
        }
    }
}
