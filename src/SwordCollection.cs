/*
 * Scene singleton that holds the full sword catalogue, the player's owned subset and per-element
 * display data. Owned swords are the catalogue objects themselves: saving writes each owned
 * sword's tag and data by position, and loading looks the tag up again and loads the data into
 * that catalogue object. Adding a sword either levels up an owned duplicate or appends it,
 * starting it at the best level reached for its element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyradexSword;
using UnityEngine;
using UnityEngine.Serialization;

public class SwordCollection : MonoBehaviour, IArchivable
{
    /// <summary>
    /// Owned swords in acquisition order; their positions are the save-key indices and the indices
    /// GetSword uses.
    /// </summary>
    [FormerlySerializedAs("_inventoryswords"), SerializeField]
    private List<Sword> _inventorySwords;

    [SerializeField]
    private List<Sword> _allSwords;

    [SerializeField]
    private TypeInfo[] _typeInfo;

    public static SwordCollection Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null)
        {
            throw new Exception("Multiple instances of singleton SwordCollection.");
        }
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void Load(Archive archive)
    {
        int totalSwords = archive.LoadInt("totalSwords", 0);
        _inventorySwords = new List<Sword>(totalSwords);

        for (int i = 0; i < totalSwords; i++)
        {
            string swordName = archive.LoadStr($"inventorySwordName{i}", string.Empty);
            // The stored name is matched against Tag; a tag no longer among the defined swords is
            // skipped with its data.
            Sword sword = GetSwordByTag(swordName);
            if (sword == null)
            {
                continue;
            }
            _inventorySwords.Add(sword);

            archive.Load($"inventorySwordName{i}Data", sword);
        }
    }

    public void Save(Archive archive)
    {
        // Indices are rewritten from 0 on every save, so gaps left by tags skipped during Load
        // disappear on the next save.
        archive.Save("totalSwords", _inventorySwords.Count);

        for (int i = 0; i < _inventorySwords.Count; i++)
        {
            archive.Save($"inventorySwordName{i}", _inventorySwords[i].Tag);
            archive.Save($"inventorySwordName{i}Data", _inventorySwords[i]);
        }
    }

    public Sword GetSword(int index)
    {
        return _inventorySwords[index];
    }

    public Sword[] GetAllSwords()
    {
        // A new array each call; changing it leaves the inventory untouched, though the Sword
        // objects are shared.
        return _inventorySwords.ToArray();
    }

    public bool HasNewSword()
    {
        return _inventorySwords.Any(sword => sword.IsNewSword);
    }

    public List<Sword> GetAllSwordsList(bool onlyCollected = true)
    {
        // Copies the chosen list: owned swords by default, the whole catalogue when onlyCollected
        // is false.
        return new List<Sword>(onlyCollected ? _inventorySwords : _allSwords);
    }

    public bool ContainsSword(string swordTag)
    {
        return _inventorySwords.Any(sword => sword.Tag.Equals(swordTag));
    }

    public bool ContainsSword(Sword sword)
    {
        return _inventorySwords.Contains(sword);
    }

    public int IndexOfSword(Sword sword)
    {
        return _inventorySwords.IndexOf(sword);
    }

    public Sword GetSwordBySlug(string slug)
    {
        return string.IsNullOrEmpty(slug) ? null : _allSwords.FirstOrDefault(sword => sword.Slug == slug);
    }

    public Sword GetSwordByTag(string swordTag)
    {
        // Searches the catalogue, not the inventory, so it finds swords the player does not own;
        // null when no tag matches.
        return _allSwords.FirstOrDefault(sword => sword.Tag == swordTag);
    }

    public void AddSwordToInventory(string swordTag)
    {
        AddSwordToInventory(GetSwordByTag(swordTag));
    }

    public void AddSwordToInventory(Sword sword)
    {
        // A duplicate is detected by reference: the same Sword object must already be in the
        // inventory.
        for (int i = 0; i < _inventorySwords.Count; i++)
        {
            if (_inventorySwords[i] == sword)
            {
                // The search includes this sword itself, so a result above its level means another
                // sword of the element is ahead.
                var heighestLevelOfSword = GetHeighestLevelOfType(sword.ElementType);
                // If another sword of that element is higher, the duplicate jumps to that level;
                // if none is higher, it gains one level.
                if (heighestLevelOfSword && heighestLevelOfSword.Level > sword.Level)
                {
                    // Upgrade sword
                    _inventorySwords[i].ApplyLevel(heighestLevelOfSword.Level);
                }
                else
                {
                    // Example: a fire sword at level 3 that is the highest fire sword owned goes
                    // to level 4.
                    _inventorySwords[i].ApplyLevel(_inventorySwords[i].Level + 1);
                }

                return;
            }
        }

        _inventorySwords.Add(sword);
        // The trophy statistic receives the new owned count, combined according to that
        // statistic's set type.
        TrophyController.Instance.SetValue("SwordCount", _inventorySwords.Count);
        ApplyLevel(sword);
        sword.IsNewSword = true;
    }

    private void ApplyLevel(Sword sword)
    {
        // Only level-0 swords change: a level-0 water sword joining an owned water sword at level
        // 4 starts at 4; with no levelled water sword it gets ApplyLevel(0).
        if (sword.Level == 0)
        {
            int levelToApply = 0;
            var swordHighestLevel = GetHeighestLevelOfType(sword.ElementType);
            if (swordHighestLevel)
            {
                levelToApply = swordHighestLevel.Level;
            }

            sword.ApplyLevel(levelToApply);
        }
    }

    private Sword GetHeighestLevelOfType(Element.Type elementType)
    {
        // Starting at 0 with a strict comparison means level-0 swords are never returned and ties
        // keep the first found; null when none is above 0.
        int level = 0;
        Sword toReturn = null;
        for (int i = 0; i < _inventorySwords.Count; i++)
        {
            if (_inventorySwords[i].ElementType == elementType)
            {
                if (_inventorySwords[i].Level > level)
                {
                    level = _inventorySwords[i].Level;
                    toReturn = _inventorySwords[i];
                }
            }
        }

        return toReturn;
    }

    public SVGImporter.SVGAsset GetIconOfType(Element.Type elementType)
    {
        for (int i = 0; i < _typeInfo.Length; i++)
        {
            if (_typeInfo[i].Type == elementType)
            {
                return _typeInfo[i].Icon;
            }
        }

        // A missing element logs an error and returns null; GetColorOfType returns white instead.
        Debug.LogErrorFormat("{0} was not available", elementType.ToString());
        return null;
    }

    public SVGImporter.SVGAsset GetUIIconOfType(Element.Type elementType)
    {
        for (int i = 0; i < _typeInfo.Length; i++)
        {
            if (_typeInfo[i].Type == elementType)
            {
                return _typeInfo[i].GameIcon;
            }
        }

        Debug.LogErrorFormat("{0} was not available", elementType.ToString());
        return null;
    }

    public SVGImporter.SVGAsset GetBackgroundOfType(Element.Type elementType)
    {
        for (int i = 0; i < _typeInfo.Length; i++)
        {
            if (_typeInfo[i].Type == elementType)
            {
                return _typeInfo[i].Background;
            }
        }

        Debug.LogErrorFormat("{0} was not available", elementType.ToString());
        return null;
    }

    public Color GetColorOfType(Element.Type elementType)
    {
        for (int i = 0; i < _typeInfo.Length; i++)
        {
            if (_typeInfo[i].Type == elementType)
            {
                return _typeInfo[i].Color;
            }
        }

        Debug.LogErrorFormat("{0} was not available", elementType.ToString());
        return Color.white;
    }

    public TypeInfo GetInfoOfType(Element.Type elementType)
    {
        for (int i = 0; i < _typeInfo.Length; i++)
        {
            if (_typeInfo[i].Type == elementType)
            {
                return _typeInfo[i];
            }
        }

        Debug.LogErrorFormat("{0} was not available", elementType.ToString());
        return null;
    }
}
