/*
 * Scene singleton that holds the serialized health items and saves or loads each item's state
 * under a key built from its list position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HealthCollection : MonoBehaviour, IArchivable
{
    [SerializeField]
    private List<HealthItem> _allItems;

    public static HealthCollection Instance { get; private set; }

    private void Awake()
    {
        // A second instance throws in its Awake; OnDestroy clears Instance so a later instance can
        // register.
        if (Instance != null)
        {
            throw new Exception("Multiple instances of singleton HealthCollection.");
        }
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public List<HealthItem> GetAllItems()
    {
        // Returns the stored list itself, so a caller that changes it changes the collection.
        return _allItems;
    }

    public List<HealthItem> GetAllFilledItems()
    {
        List<HealthItem> filledItems = new List<HealthItem>();
        for (int i = 0; i < _allItems.Count; i++)
        {
            if (_allItems[i].CarryAmount > 0)
            {
                filledItems.Add(_allItems[i]);
            }
        }

        return filledItems;
    }

    public HealthItem GetItemAt(int index)
    {
        return _allItems[index];
    }

    public void Load(Archive archive)
    {
        for (int i = 0; i < _allItems.Count; i++)
        {
            // Keys follow list order, e.g. the third item uses healthItem2, so reordering
            // _allItems pairs saved data with different items.
            archive.Load("healthItem" + i, _allItems[i]);
        }
    }

    public void Save(Archive archive)
    {
        for (int i = 0; i < _allItems.Count; i++)
        {
            archive.Save("healthItem" + i, _allItems[i]);
        }
    }
}
