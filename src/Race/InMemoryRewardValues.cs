/*
 * Looks up the reward for a trophy type in a dictionary supplied at construction.
 */
namespace Race {
    using System.Collections.Generic;

    public class InMemoryRewardValues : RewardValues {
        private Dictionary<TrophyType, Reward> rewardsByTrophyTypes;

        public InMemoryRewardValues(Dictionary<TrophyType, Reward> rewardsByTrophyTypes) {
            this.rewardsByTrophyTypes = rewardsByTrophyTypes;
        }
        
        public Reward findReward(TrophyType trophyType) {
            // A type with no entry throws UnmappedTrophyTypeException naming that type, instead of
            // a KeyNotFoundException.
            if (!rewardsByTrophyTypes.ContainsKey(trophyType)) {
                string message = string.Format("Reward for trophy type {0} was not found", trophyType);
                
                throw new UnmappedTrophyTypeException(message);
            }
            
            return rewardsByTrophyTypes[trophyType];
        }
    }
}
