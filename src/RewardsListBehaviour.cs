/*
 * Filters the serialized reward definitions by difficulty id. For one difficulty, it turns each
 * definition into a single-trophy Race.Reward keyed by trophy type.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardsListBehaviour : MonoBehaviour
{
    public RewardDefinition[] rewards;

    public RewardDefinition[] getRewardsForDifficulty(uint difficulty)
    {
        List<RewardDefinition> byDifficulty = new List<RewardDefinition>();

        foreach (RewardDefinition reward in rewards)
        {
            if (reward.difficultyId == difficulty)
            {
                byDifficulty.Add(reward);
            }
        }

        // Returns a new array; an unknown difficulty gives an empty array.
        return byDifficulty.ToArray();
    }

    public Dictionary<TrophyType, Race.Reward> getRewardsByTrophyTypesForDifficulty(uint difficulty)
    {
        RewardDefinition[] rewardDefinitions = getRewardsForDifficulty(difficulty);
        Dictionary<TrophyType, Race.Reward> rewards = new Dictionary<TrophyType, Race.Reward>();

        foreach (RewardDefinition reward in rewardDefinitions)
        {
            Race.Reward output = Race.Reward.CreateSingleTrophy(reward.currency, reward.trophies, reward.type);
            // Dictionary.Add throws if two definitions for the same difficulty share a trophy
            // type.
            rewards.Add(reward.type, output);
        }

        return rewards;
    }
}
