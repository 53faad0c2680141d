/*
 * Bundles a quest's difficulty with its encounter details as public fields.
 */
using System.Security.Cryptography;
using FullSerializer;
using RSG;
using UnityEngine;

public class QuestInfo
{
    public QuestDifficulty Difficulty;
    public EncounterInfo Info;
}
