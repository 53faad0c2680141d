/*
 * Keeps the ordered list of story quests and looks one up by position; the active quest is the one
 * at the player's StoryIndex.
 */
#region Using Directives

using System.Collections.Generic;
using SyradexSword;
using UnityEngine;

#endregion

[CreateAssetMenu]
public class StoryQuests : ScriptableObject
{
    #region Fields

    [SerializeField]
    private List<StoryQuest> _storyQuests = new List<StoryQuest>();

    #endregion

    #region Functions

    public StoryQuest GetQuest(int index)
    {
        // An index at or past the end logs an error and gives null instead of throwing.
        if (_storyQuests.Count <= index)
        {
            Debug.LogErrorFormat("Index({0}) does not exist in the storyquests", index);
            return null;
        }

        return _storyQuests[index];
    }

    public int Lenght()
    {
        return _storyQuests.Count;
    }

    public StoryQuest GetActiveStoryQuests()
    {
        return GetQuest(Player.Instance.StoryIndex);
    }

    #endregion
}
