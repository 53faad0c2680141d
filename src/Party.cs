/*
 * Groups the heroes with their shared level and experience. The constructor builds two heroes at
 * the health for level 0, the first holding swords 0 and 1 and the second sword 2. LevelUp and
 * ResetParty then keep both heroes' hit points in step with Balancing.GetPlayerHealth. Save and
 * Load write the hero count and each hero as a nested archive.
 */
#region Using Directives

using UnityEngine;

#endregion

public class Party : IArchivable
{
    #region Constructors

    public Party()
    {
        Heroes = new Hero[2];
        // Level is still 0 here, so starting health comes from level 0 and is floored to a whole
        // number.
        float maxHitpoints = Balancing.GetPlayerHealth(Level);
        Heroes[0] = new Hero(Mathf.Floor(maxHitpoints), 0, 1);
        
        Heroes[1] = new Hero(Mathf.Floor(maxHitpoints), 2);
    }

    #endregion

    #region Properties

    public Hero[] Heroes
    {
        get; private set;
    }

    public int Level
    {
        get; private set;
    }

	public string LevelDisplay
	{
	    // Level is zero-based, so level 0 shows as 1.
	    get { return (Level + 1).FormatBigNumber(); }
	}

	public float Experience
	{
		get; set;
	}

    #endregion

    #region Functions

    public void LevelUp()
    {
        Level++;
        
        // Reports the new level before the heroes are updated.
        TrophyController.Instance.SetValue("PartyLevel", Level);

        for (int i = 0; i < Heroes.Length; ++i)
        {
            Heroes[i].LevelUp(Level);
        }
    }

	public void Revive()
	{
		for (int i = 0; i < Heroes.Length; ++i)
		{
			Heroes[i].HitPoints.Current = Heroes[i].HitPoints.Maximum;
		}
	}

    /// <summary>
    /// Only the first two heroes are reset.
    /// </summary>
    public void ResetParty(int newLevel = 1)
    {
        Level = newLevel;
        Experience = 0f;
        Heroes[0].HitPoints.Current = Balancing.GetPlayerHealth(Level);
        Heroes[0].HitPoints.Maximum = Balancing.GetPlayerHealth(Level);
        Heroes[1].HitPoints.Current = Balancing.GetPlayerHealth(Level);
        Heroes[1].HitPoints.Maximum = Balancing.GetPlayerHealth(Level);
    }

    #endregion

    #region IArchivable members

    public void Load(Archive archive)
    {
        Level = archive.LoadInt("level");
        Experience = archive.LoadFloat("experience");
        Heroes = new Hero[archive.LoadInt("heroesLength")];

        for (int i = 0; i < Heroes.Length; ++i)
        {
            // A placeholder hero with two sword slots; Hero.Load then replaces its swords and hit
            // points from the nested archive.
            Heroes[i] = new Hero(0f, new int[2]);
            archive.Load("heroes" + i, Heroes[i]);
        }
    }

    public void Save(Archive archive)
    {
        archive.Save("level", Level);
        archive.Save("heroesLength", Heroes.Length);
        archive.Save("experience", Experience);

        for (int i = 0; i < Heroes.Length; ++i)
        {
            archive.Save("heroes" + i, Heroes[i]);
        }
    }

    #endregion
}
