/*
 * Converts between XP and levels using power curves. Player level is XP raised to 0.44642857,
 * about 1/2.24, which inverts the player XP formula. Sword XP is 5^(level-1), so sword level 1
 * needs 1 XP and level 3 needs 25, and a base-5 logarithm inverts it.
 */
using System;
using UnityEngine;

namespace Common
{
	public static class XpUtils
	{
	    [Obsolete("This does not match the design in the economy doc")]
		public static int XpFromPlayerLevel(float level)
		{
			return (int)Mathf.Pow(level, 2.24f);
		}

        [Obsolete("User PlayerRank instead")]
	    public static float PlayerLevelFromXp(int xp)
		{
			return Mathf.Pow(xp, 0.44642857f);
		}

        [Obsolete("User PlayerRank instead")]
	    public static float PlayerProgressFromXp(int xp)
		{
			var playerLevel = PlayerLevelFromXp(xp);
			return playerLevel % 1;
		}
		
		public static int XpFromSwordLevel(float level)
		{
			return (int)Mathf.Pow(5, level-1);
		}

		public static float SwordLevelFromXp(int xp)
		{
			// An xp of 0 gives negative infinity.
			return Mathf.Log(xp, 5) + 1;
		}

		public static float SwordProgressFromXp(int xp)
		{
			var swordLevel = SwordLevelFromXp(xp);
			return swordLevel % 1;
		}
	}
}
