/*
 * Runs one encounter from wave generation to the result screen. Init builds the waves, either in
 * fixed order from a story quest or at random from the player's wave budget, and then starts the
 * first wave. Update asks CombatManager for a turn result each frame until a win or loss sets
 * _turnDone. A heroes' win either starts the next wave or, after the last wave, pays out progress,
 * loot and experience. It then waits for the loot event before choosing the next scene. The static
 * fields are expected to be set before this scene loads.
 */
using Google2u;
using SyradexSword;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;


public class EncounterManager : MonoBehaviour
{
    private const float SwordDropChance = 0.15f;
    private const int SpawnSlotCount = 9;

    /// <summary>
    /// Cast to int as an index into both multiplier arrays below, so its value must be 0, 1 or 2.
    /// </summary>
    public static QuestDifficulty QuestDifficulty;
    private static float[] EncounterEnemyBudgetMultiplier = new[] { 1.0f, 1.2f, 1.5f };
    private static float[] LootAmountMultiplier = new[] { 1f, 1.2f, 1.5f };

    public static EncounterInfo EncounterInfo;
    public static StoryQuest StoryQuest;
    [SerializeField]
    protected Formation[] _defaultFormations;
    [SerializeField]
    private WaveCounter _waveCounter;

    [Space(5f)]
    [SerializeField]
    private EncounterLootReward _lootReward;

    [SerializeField]
    private Animator _bottomBarAnimator;
    [SerializeField]
    private Animator _topBarAnimator;
    [SerializeField]
    private ExperienceBar _expBar;
    [SerializeField]
    private Animator _buttonContainer;
    [SerializeField]
    private GameOverScreen _gameOverScreen;
    [SerializeField]
    private ItemBar _itemBar;
    [SerializeField]
    private GameObject _pauseButton;

    [Space(10f)]
    [SerializeField]
    private AudioClip _waveAppear;
    [SerializeField]
    private AudioClip _waveDefeated;

    [SerializeField]
    private AudioClip _questCompleteAudioClip;

    [SerializeField]
    private AudioClip _cheeringClip;

    protected CombatManager _combatManager;

    protected List<Wave> _waves;

    /// <summary>
    /// Multiplies the wave-budget growth, the loot and the experience granted on a win.
    /// </summary>
    private int _experienceModifier = 1;
    private int _waveIndex;
    private float _splintReward;
    
    private bool _turnDone;
    private bool _listenToLootGathered;

    int showHash = Animator.StringToHash("Show");
    int hideWaveHash = Animator.StringToHash("HideWave");

    void Awake()
    {
        // Fetched in Awake so that Init, which Start calls, can use it.
        _combatManager = gameObject.GetComponent<CombatManager>();
    }

    void Start()
    {
        Init();
        _lootReward.OnLootGathered += OnLootGathered;
    }

    void OnDestroy()
    {
        // Clears the story quest so that a later encounter does not reuse it; EncounterInfo is
        // left as it is.
        StoryQuest = null;
        _lootReward.OnLootGathered -= OnLootGathered;
    }

    protected virtual void Init()
    {
        if (StoryQuest != null)
        {
            // Story quests play their formations in the listed order, and the first listed loot
            // sword is always set as the reward.
            if (StoryQuest.EncounterInfo.LootSwords.Length > 0)
            {
                SwordLootScreen.NewSword = SwordCollection.Instance.GetSwordByTag(StoryQuest.EncounterInfo.LootSwords[0]);
            }
            _combatManager.EnemyLevel = StoryQuest.EnemyLevel;
            _waves = GenerateLinear(StoryQuest.EncounterInfo.Formations);
            _splintReward = StoryQuest.SplintReward;
        }
        else
        {
            if (EncounterInfo != null)
            {
                // Random encounters award a sword only 15% of the time.
                if (UnityEngine.Random.Range(0.0f, 1.0f) < SwordDropChance)
                {
                    GenerateNewSword();
                }
                _waves = GenerateRandom(EncounterInfo.Formations);
            }
            else
            {
                _waves = GenerateRandom(_defaultFormations);
            }
            _combatManager.EnemyLevel = Player.Instance.Difficulty.EnemyLevel;
            // Waves are sorted by ascending point cost, so the cheapest wave comes first.
            _waves.Sort((Wave w1, Wave w2) => w1.PointCost.CompareTo(w2.PointCost));
            _splintReward = Balancing.GetEncounterLootReward(_combatManager.EnemyLevel) * LootAmountMultiplier[(int)QuestDifficulty];
        }

        _waveIndex = 0;
        StartWave();
    }

    void Update()
    {
        if (_turnDone)
        {
            return;
        }

        // HeroesWin and EnemiesWin set _turnDone before their first yield, so turns stop from the
        // very next frame.
        switch (_combatManager.ProcessTurn())
        {
            case TurnResult.HeroesWon:
                {
                    StartCoroutine(HeroesWin());
                    break;
                }
            case TurnResult.EnemiesWon:
                {
                    StartCoroutine(EnemiesWin());
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    public void StartWave()
    {
        StartCoroutine(DoStartWave());
    }

    public void ResetGame()
    {
        _turnDone = false;
    }

    private void GenerateNewSword()
    {
        // A weighted random pick over the collection's sword list plus any loot swords of the
        // encounter not yet owned. With weights 1 and 3 the total is 4; a draw of 2.5 fails the
        // first range (0 to 1) and falls into the second (1 to 4).
        float totalWeight = 0;
        var possibleSwords = SwordCollection.Instance.GetAllSwordsList(true);

        for (int i = 0; i < EncounterInfo.LootSwords.Length; i++)
        {
            if (!SwordCollection.Instance.ContainsSword(EncounterInfo.LootSwords[i]))
            {
                possibleSwords.Add(SwordCollection.Instance.GetSwordByTag(EncounterInfo.LootSwords[i]));
            }
        }

        for (int i = 0; i < possibleSwords.Count; i++)
        {
            totalWeight += possibleSwords[i].DropWeight;
        }
        float draw = UnityEngine.Random.Range(0, totalWeight);
        float weightBefore = 0;
        for (int j = 0; j < possibleSwords.Count; j++)
        {
            float weight = possibleSwords[j].DropWeight;
            if (draw > weightBefore && draw < weightBefore + weight)
            {
                SwordLootScreen.NewSword = possibleSwords[j];
                break;
            }
            else
            {
                weightBefore += possibleSwords[j].DropWeight;
            }
        }
    }

    private IEnumerator DoStartWave()
    {
        SoundManager.PlaySfx(_waveAppear);
        // The wave counter shows a 1-based number.
        _waveCounter.Set(_waveIndex + 1, _waves.Count);

        yield return new WaitForSeconds(0.5f);

        Coroutine routine = StartCoroutine(_combatManager.StartWave(_waves[_waveIndex]));
        // The index advances as soon as the wave starts, so in HeroesWin the test _waveIndex <
        // _waves.Count means another wave remains.
        _waveIndex++;

		yield return routine;
		
		if (_bottomBarAnimator.gameObject.activeInHierarchy)
		{
			_bottomBarAnimator.SetBool(showHash, true);
		}
		if (_topBarAnimator.gameObject.activeInHierarchy)
		{
			_topBarAnimator.SetBool(showHash, true);
		}
        // Resumes turn processing after a wave transition that HeroesWin paused.
        _turnDone = false;
    }

    public IEnumerator HeroesWin()
    {
        _turnDone = true;
        if (_waveIndex < _waves.Count)
        {
            SoundManager.PlaySfx(_waveDefeated);
            // Waits for dying enemies to finish before the wave is reset and the next one spawns.
            yield return new WaitUntil(() => _combatManager.AllEnemiesAreDead);
            yield return new WaitForSeconds(0.2f);

            _combatManager.ResetWave();
            StartWave();
        }
        else
        {
            _combatManager.BattleEnded = true;
            SoundManager.PlaySfx(_questCompleteAudioClip);

            if (_cheeringClip)
            {
                SoundManager.PlaySfx(_cheeringClip);
            }

            // Heroes 0 and 1 are indexed directly, so this requires at least two heroes.
            _combatManager.Heroes[0].TriggerVictoryAnimation(true);
            _combatManager.Heroes[1].TriggerVictoryAnimation(true);


            Player player = Player.Instance;
            player.EncountersWon++;

            // Each win raises future random budgets by 2 (times the modifier), capped at the
            // maximum: a budget of 10 with a maximum of 11 becomes 12 and is then capped to 11.
            player.Difficulty.WaveBudget +=  2 * _experienceModifier;
            player.Difficulty.WaveBudget = Mathf.Min(player.Difficulty.WaveBudget, player.Difficulty.MaxWaveBudget);
            
            yield return Yielders.Wait(2.0f);
            
            MapDataController.Instance.SetEncounterResult(EncounterResult.Succes);

            if (_combatManager.PerfectBattle)
            {
                TrophyController.Instance.SetValue("PerfectBattle", 1);
            }

            _itemBar.SetVisible(false);
            _lootReward.CreateEncounterWonLoot(_splintReward * _experienceModifier);
            // Arms OnLootGathered for exactly one scene change.
            _listenToLootGathered = true;
            _bottomBarAnimator.SetBool(showHash, false);
            _topBarAnimator.SetTrigger(hideWaveHash);
            _itemBar.HideButton(true);
            _pauseButton.SetActive(false);

            yield return Yielders.Wait(0.5f);
            StartCoroutine(AddExp());

            yield return Yielders.Wait(2.5f);
            // The loot buttons appear only after the experience banner has finished.
            while (_expBar.IsShowingRewardBanner)
            {
                yield return null;
            }
            _lootReward.ShowButtons();
        }
    }

    private void OnLootGathered(bool upgrade)
    {
        // The flag is cleared at once, so repeated loot events start NextScene only once.
        if (_listenToLootGathered)
        {
            StartCoroutine(NextScene(upgrade));
            _listenToLootGathered = false;
        }
    }

    private IEnumerator NextScene(bool upgrade)
    {
        while (_expBar.IsShowingRewardBanner)
        {
            yield return null;
        }

        yield return Yielders.Wait(2f);
        // A pending sword leads to the chest cutscene first; otherwise an upgrade opens the player
        // menu, and anything else returns to the last kingdom.
        if (SwordLootScreen.NewSword != null)
        {
            SceneLoader.Instance.LoadScene("EncounterChestCutscene", true, true);
        }
        else if (upgrade)
        {
            SceneLoader.Instance.LoadScene("PlayerMenu", true, true);
        }
        else
        {
            WorldLoader.Instance.LoadLastKingdom();
        }
    }

    private IEnumerator AddExp()
    {
        Player player = Player.Instance;
        _expBar.Show();
        // Sums the floored experience of every non-null enemy across all waves, at the player's
        // difficulty level.
        int totalExp = 0;
        var level = player.Difficulty.EnemyLevel;
        foreach (Wave wave in _waves)
        {
            foreach (Enemy enemy in wave.Enemies)
            {
                if (enemy != null)
                {
                    var exp = Balancing.GetEnemyExp(enemy.Exp, level);
                    totalExp += Mathf.FloorToInt(exp);
                }
            }
        }
        Party party = player.Party;
        party.Experience += totalExp * _experienceModifier;

        var newLevel = party.Level;
        var experience = party.Experience;

        // Levels up repeatedly while the experience reaches the next level's requirement, so a
        // single large gain can raise several levels.
        while (Balancing.GetRequiredExp(newLevel + 1) <= experience)
        {
            newLevel++;
            party.LevelUp();
        }

        yield return Yielders.Wait(2.0f);

        _expBar.UpdateProgress();

    }

    public IEnumerator EnemiesWin()
    {
        _turnDone = true;
        yield return new WaitForSeconds(3.0f);

        _gameOverScreen.ShowGameOverScreen();
    }

    private List<Wave> GenerateRandom(IList<Formation> formations)
    {
        List<Wave> waves = new List<Wave>();

        // The budget is the player's wave budget scaled by difficulty. Each pass prefers a
        // formation costing between half the remainder and the remainder, then falls back to any
        // formation that fits, and stops when none fits. For a budget of 10, a 6-point formation
        // leaves 4, then a 3-point one leaves 1, and generation ends.
        var remainder = Player.Instance.Difficulty.WaveBudget * EncounterEnemyBudgetMultiplier[(int)QuestDifficulty];

        while (remainder > 1)
        {
            Formation formation;

            var possibleFormations = GetFormationsBetween(formations, remainder / 2, remainder);

            if (possibleFormations.Count > 0)
            {
                formation = possibleFormations.PickElement();
            }
            else
            {
                var backupFormations = GetFormationsBetween(formations, 0, remainder);
                if (backupFormations.Count > 0)
                {
                    formation = backupFormations.PickElement();
                }
                else
                {
                    if (waves.Count == 0)
                    {
                        Debug.LogError("No fitting formations found");
                    }
                    return waves;
                }
            }

            remainder -= formation.PointCost;

            Wave wave = new Wave();
            // Each of the nine slots gets a random enemy from the formation's options for that
            // slot; slots without options stay null.
            wave.Enemies = new Enemy[SpawnSlotCount];
            for (int i = 0; i < SpawnSlotCount; i++)
            {
                var present = formation.GetEnemies(i);
                if (present.Count > 0)
                {
                    wave.Enemies[i] = present[UnityEngine.Random.Range(0, present.Count)];
                }
            }
            wave.PointCost = formation.PointCost;
            waves.Add(wave);
        }

        return waves;
    }

    private List<Formation> GetFormationsBetween(IList<Formation> formations, float min, float max)
    {
        List<Formation> returnValue = new List<Formation>();
        for (int i = 0; i < formations.Count; i++)
        {
            // Both bounds are inclusive.
            if (formations[i].PointCost >= min && formations[i].PointCost <= max)
            {
                returnValue.Add(formations[i]);
            }
        }

        return returnValue;
    }

    protected List<Wave> GenerateLinear(IList<Formation> formations)
    {
        List<Wave> waves = new List<Wave>();

        // One wave per formation, in the given order, with no budget limit.
        for (int i = 0; i < formations.Count; i++)
        {
            var formation = formations[i];
            Wave wave = new Wave();
            wave.Enemies = new Enemy[SpawnSlotCount];
            for (int j = 0; j < SpawnSlotCount; j++)
            {
                var present = formation.GetEnemies(j);
                if (present.Count > 0)
                {
                    wave.Enemies[j] = present[UnityEngine.Random.Range(0, present.Count)];
                }
            }
            wave.PointCost = formation.PointCost;
            waves.Add(wave);
        }

        return waves;
    }
}
