/*
 * Describes one story quest as an asset edited in the inspector: its encounter, dialogue, kingdom,
 * background and the difficulty that applies once it is done. Complete sends an analytics event
 * named after the asset, sets the player's enemy level and wave budget to the quest's new values,
 * and shows the reward banner when one is in the scene.
 */
#region Using Directives

using UnityEngine;
using SyradexSword;

#endregion

[CreateAssetMenu]
public class StoryQuest : ScriptableObject
{
    #region Fields

    [Header("Quest Info")]
    [SerializeField]
    private EncounterInfo _encounterInfo;

    [SerializeField]
    private Dialogue _dialogue;

    [SerializeField]
    private Kingdom _kingdom;

    [SerializeField]
    private int _splintReward;

    [SerializeField, Tooltip("Equals the Player.EncountersWon")]
    private int _level;

    /// <summary>
    /// Holds a texture asset path as a string rather than a texture reference.
    /// </summary>
    [SerializeField, AssetPath(typeof(Texture))]
    private string _background;

    [Header("Encounter stats after completion")]
    [Tooltip("The max wave budget after completing this quest.")]
    [SerializeField]
    private int _newWaveBudget;

    [Tooltip("The enemy level after completing this quest.")]
    [SerializeField]
    private int _newEnemyLevel;

    [SerializeField]
    private bool _enemiesPopIn = true;

    #endregion

    #region Properties

    public EncounterInfo EncounterInfo
    {
        get { return _encounterInfo; }
    }

    public Dialogue Dialogue
    {
        get { return _dialogue; }
    }

    public float SplintReward
    {
        // Computed from the enemy level that applies after completion rather than read from a
        // field.
        get { return Balancing.GetQuestLootReward(_newEnemyLevel); }
    }

    public int EnemyLevel
    {
        // Returns _level, the quest's own level setting, not the enemy level after completion.
        get { return _level; }
    }

    public string Background
    {
        get { return _background; }
    }

    public bool EnemiesPopIn
    {
        get { return _enemiesPopIn; }
    }

    public Kingdom Kingdom
    {
        get { return _kingdom; }
    }

    #endregion

    #region Functions

    public void Complete()
    {
        string eventString = name + " Completed";
        DataAnalytics.SendEvent(eventString);

        Debug.Log(eventString + " event fired!");

        Player.Instance.Difficulty.EnemyLevel = _newEnemyLevel;
        Player.Instance.Difficulty.MaxWaveBudget = _newWaveBudget;
        
        // FindObjectOfType returns null when no banner is loaded, so the banner step is then
        // skipped.
        RewardBannerLoader rewardBanner = FindObjectOfType<RewardBannerLoader>();
        
        if(rewardBanner != null)
        {
            rewardBanner.ShowQuestComplete();
        }
    }

    #endregion
}
