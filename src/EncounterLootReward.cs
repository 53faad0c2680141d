using System;
using System.Collections;
using System.Collections.Generic;
using SyradexSword;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The splint gems of a battle. A won encounter scatters its reward as gems the player taps to collect;
/// each gem that reaches the counter adds its splints. The buttons shown afterwards collect what is left
/// and tell whether the player goes on to upgrade swords.
/// </summary>
public class EncounterLootReward : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Seconds a gem spawned with CreateAutoLoot lies before it flies to the counter.
    /// </summary>
    private const float AutoGatherDelay = 0.6f;

    [SerializeField]
    private EncounterLoot _lootPrefab;

    [SerializeField]
    private Transform _dropPoint;

    [SerializeField]
    private Transform _endPoint;

    [SerializeField]
    private int _lootCount = 6;

    /// <summary>
    /// How far from the drop point the gems land, each way.
    /// </summary>
    [SerializeField]
    private Vector2 _spread = new Vector2(3f, 1f);

    [SerializeField]
    private float _autoLootReward = 1f;

    [SerializeField]
    private GameObject _buttons;

    [SerializeField]
    private Button _continueButton;

    [SerializeField]
    private Button _upgradeButton;

    [SerializeField]
    private TMP_Text _counter;

    private readonly List<EncounterLoot> _lootOnField = new List<EncounterLoot>();

    private bool _isGathering;

    private bool _upgrade;

    #endregion

    #region Events

    /// <summary>
    /// All the loot is in; true when the player chose to upgrade.
    /// </summary>
    public event Action<bool> OnLootGathered;

    #endregion

    #region Properties

    public Vector2 EndPoint
    {
        get { return _endPoint.position; }
    }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _buttons.SetActive(false);
        _continueButton.onClick.AddListener(() => Gather(false));
        _upgradeButton.onClick.AddListener(() => Gather(true));
    }

    private void Start()
    {
        UpdateCounter();
    }

    #endregion

    #region Functions

    /// <summary>
    /// Scatters the reward around the drop point, split evenly over the gems.
    /// </summary>
    public void CreateEncounterWonLoot(float reward)
    {
        float price = reward / _lootCount;
        Vector2 start = _dropPoint.position;
        for (int i = 0; i < _lootCount; i++)
        {
            Vector2 end = start + new Vector2(UnityEngine.Random.Range(-_spread.x, _spread.x), UnityEngine.Random.Range(-_spread.y, _spread.y));
            EncounterLoot loot = Instantiate(_lootPrefab, start, Quaternion.identity);
            loot.Initialize(this, start, end, price, true);
            _lootOnField.Add(loot);
        }
    }

    /// <summary>
    /// A gem that flies to the counter by itself; its splints count only when asked.
    /// </summary>
    public void CreateAutoLoot(Vector2 position, float modifier, bool addToCounter)
    {
        EncounterLoot loot = Instantiate(_lootPrefab, position, Quaternion.identity);
        loot.Initialize(this, position, position, _autoLootReward * modifier, false);
        StartCoroutine(AutoGather(loot, addToCounter ? ReachedPosition : (Action<EncounterLoot>)null));
    }

    /// <summary>
    /// A gem reached the counter: its splints are the player's.
    /// </summary>
    public void ReachedPosition(EncounterLoot loot)
    {
        Player.Instance.Splints += loot.Reward;
        _lootOnField.Remove(loot);
        UpdateCounter();

        if (_isGathering && _lootOnField.Count == 0)
        {
            Gathered();
        }
    }

    public void ShowButtons()
    {
        _buttons.SetActive(true);
    }

    /// <summary>
    /// Collects the gems still on the field; once they are in, the choice is told.
    /// </summary>
    private void Gather(bool upgrade)
    {
        if (_isGathering)
        {
            return;
        }
        _isGathering = true;
        _upgrade = upgrade;
        _buttons.SetActive(false);

        if (_lootOnField.Count == 0)
        {
            Gathered();
            return;
        }

        foreach (EncounterLoot loot in _lootOnField.ToArray())
        {
            loot.MoveToPoint(EndPoint, ReachedPosition);
        }
    }

    private void Gathered()
    {
        if (OnLootGathered != null)
        {
            OnLootGathered(_upgrade);
        }
    }

    private IEnumerator AutoGather(EncounterLoot loot, Action<EncounterLoot> callback)
    {
        yield return Yielders.Wait(AutoGatherDelay);
        loot.MoveToPoint(EndPoint, callback);
    }

    private void UpdateCounter()
    {
        _counter.text = Player.Instance.Splints.FormatBigNumber();
    }

    #endregion
}
