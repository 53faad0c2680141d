/*
 * Models one hero's hit points and the swords it holds, which are stored as indices into
 * SwordCollection rather than as Sword objects. PrimarySword is a position in SwordIndices, and
 * GetSword and SetSword translate between positions and swords through the collection. Save writes
 * the array length first and then one key per entry, and Load reads the length back before the
 * entries, so both must use the same keys.
 */
using SyradexSword;
using UnityEngine;

public class Hero : IArchivable
{
    public const float LevelBaseHitpoints = 100f;
    public const float LevelHitpointIncrease = 1.15f;
    public const int SwordCount = 2;

    #region Fields

    /// <summary>
    /// The constructor, LevelUp and Load set Current and Maximum together.
    /// </summary>
    public Statistic HitPoints;

    #endregion

    #region Contructors

    public Hero(float hitpoints, params int[] swordIndices)
    {
        HitPoints = new Statistic
                        {
                            Current = hitpoints,
                            Maximum = hitpoints
                        };
        SwordIndices = swordIndices;
        PrimarySword = 0;
    }

    #endregion

    #region Properties

    public virtual bool IsAlive
    {
        get { return HitPoints.Current > 0f; }
    }

    public int[] SwordIndices
    {
        get; private set;
    }

    public int PrimarySword
    {
        get; private set;
    }

    /// <summary>
    /// Computed with SwordCount (2) rather than the array length, so a primary of 1 gives 0.
    /// </summary>
    public int SecondarySword
    {
        get { return (PrimarySword + 1) % SwordCount; }
    }

    #endregion

    #region Functions

    public Sword GetSword(int index)
    {
        // index is a position in SwordIndices, not a collection index.
        return SwordCollection.Instance.GetSword(SwordIndices[index]);
    }

    public void SetSword(int index, Sword sword)
    {
        // A hero created with one sword grows to two slots. The new sword goes in slot 0 and the
        // sword that was there goes in slot 1, whatever index was passed.
        if (SwordIndices.Length < SwordCount)
        {
            int previous = SwordIndices[PrimarySword];
            SwordIndices = new int[SwordCount];
            SwordIndices[0] = SwordCollection.Instance.IndexOfSword(sword);
            SwordIndices[1] = previous;
        }
        else
        {
            SwordIndices[index] = SwordCollection.Instance.IndexOfSword(sword);
        }
    }
    
    public void LevelUp(int level)
    {
        // Maximum comes from the balancing curve and Current is refilled to it, so levelling up
        // also fully heals.
        this.HitPoints.Maximum = Balancing.GetPlayerHealth(level);
        this.HitPoints.Current = HitPoints.Maximum;
    }

    public void SwapSwords()
    {
        // Cycles through however many slots exist; with a single sword, (0 + 1) % 1 keeps it at 0.
        PrimarySword = (PrimarySword + 1) % SwordIndices.Length;
    }

    #endregion

    #region IArchivable members

    public void Load(Archive archive)
    {
        // The array is sized from the saved length before its entries are read; a missing length
        // gives an empty array.
        SwordIndices = new int[archive.LoadInt("swordsLength")];

        for (int i = 0; i < SwordIndices.Length; ++i)
        {
            SwordIndices[i] = archive.LoadInt("swords" + i);
        }

        PrimarySword = archive.LoadInt("primarySword");
        HitPoints = new Statistic
                        {
                            Current = archive.LoadFloat("hitpointsCurrent"),
                            Maximum = archive.LoadFloat("hitpointsMaximum")
                        };
    }

    public void Save(Archive archive)
    {
        archive.Save("swordsLength", SwordIndices.Length);

        for (int i = 0; i < SwordIndices.Length; ++i)
        {
            archive.Save("swords" + i, SwordIndices[i]);
        }

        archive.Save("primarySword", PrimarySword);
        archive.Save("hitpointsCurrent", HitPoints.Current);
        archive.Save("hitpointsMaximum", HitPoints.Maximum);
    }

    #endregion
}
