using UnityEngine;

/// <summary>
/// The game's balancing curves: hit points, loot and experience by level.
/// </summary>
public static class Balancing
{
    private const float BaseHealth = 100f;
    private const float HealthPerLevel = 20f;
    private const float BaseLoot = 10f;
    private const float LootPerLevel = 5f;
    private const float QuestLootMultiplier = 3f;
    private const float ExpPerEnemyLevel = 0.1f;
    private const float BaseRequiredExp = 100f;

    public static float GetPlayerHealth(int level)
    {
        return BaseHealth + HealthPerLevel * level;
    }

    public static float GetEncounterLootReward(int enemyLevel)
    {
        return BaseLoot + LootPerLevel * enemyLevel;
    }

    public static float GetQuestLootReward(int enemyLevel)
    {
        return QuestLootMultiplier * GetEncounterLootReward(enemyLevel);
    }

    /// <summary>
    /// An enemy's experience grows by a tenth of its base for each enemy level.
    /// </summary>
    public static float GetEnemyExp(float enemyExp, int enemyLevel)
    {
        return enemyExp * (1f + ExpPerEnemyLevel * enemyLevel);
    }

    /// <summary>
    /// Total experience needed to reach the level.
    /// </summary>
    public static float GetRequiredExp(int level)
    {
        return BaseRequiredExp * Mathf.Pow(level, 2f);
    }
}
