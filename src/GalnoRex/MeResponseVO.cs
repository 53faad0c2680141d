/*
 * Models a state snapshot holding a level, credits, swords, jobs, story combinations, reward
 * collections, time games, community games, a daily reward, trophies and achievements. The State
 * constructor fills every collection and nested object, so a new instance starts with empty
 * members rather than null ones. unlocks is write-only and is read back as a set through
 * GetUnlocks.
 */
using System.Collections.Generic;

namespace GalnoRex
{
	public sealed class MeResponseVO
	{
		
		public State state { get; set; }
		
		public class State
		{
			/// <summary>
			/// Assigning unlocks here goes through its setter, so _unlocks starts as an empty set
			/// rather than null.
			/// </summary>
			public State()
			{
				unlocks = new List<uint>();
				swords = new List<Sword>();
				communityGames = new List<CommunityGame>();
				jobs = new Jobs();
				storyCombinations = new List<StoryCombination>();
				rewardCollections = new List<RewardCollection>();
				timeGames = new TimeGames();
				dailyReward = new DailyReward();
				trophies = new List<uint>();
				achievements = new List<uint>();
			}

			public int level { get; set; }
			public int credits { get; set; }


			private readonly List<Upgrade> _emptyUpgradeList = new List<Upgrade>();
			/// <summary>
			/// Has no setter and returns the same list instance each time, created empty; nothing
			/// in this class adds to it.
			/// </summary>
			public List<Upgrade> upgrades
			{
				get
				{
					return _emptyUpgradeList;
				}
			}
			public List<Sword> swords { get; set; }
			public Jobs jobs { get; set; }
			public List<StoryCombination> storyCombinations { get; set; }
			public List<RewardCollection> rewardCollections { get; set; }
			public TimeGames timeGames { get; set; }
			public List<CommunityGame> communityGames { get; set; }
			public DailyReward dailyReward { get; set; }
			public List<uint> trophies { get; set; }
			public List<uint> achievements { get; set; }

			private HashSet<uint> _unlocks;
			public List<uint> unlocks
			{
				// Copies the given list into a new HashSet, so duplicate ids collapse to one; a
				// null value makes the HashSet constructor throw ArgumentNullException.
				set { _unlocks = new HashSet<uint>(value); }
			}

			public HashSet<uint> GetUnlocks()
			{
				return _unlocks;
			}

			public class Upgrade
			{
				public int level { get; set; }
				public int amount { get; set; }
			}

			public class Sword
			{
				public uint id { get; set; }
				public int xp { get; set; }
				/// <summary>
				/// The @ prefix lets the C# keyword new serve as the property name.
				/// </summary>
				public bool @new { get; set; }
				public string app { get; set; }
				public string cmd { get; set; }
				public long time { get; set; }

				public override string ToString()
				{
					return string.Format("<sword {0} {1} {2} {3} {4}>", id, xp, @new, app, time);
				}
			}

			public class Jobs
			{
				public Jobs()
				{
					active = new List<ActiveJob>();
					completed = new List<uint>();
				}
				
				public class ActiveJob
				{
					public uint id { get; set; }
					public int nr { get; set; }
				}
				
				public List<ActiveJob> active { get; set; }
				public List<uint> completed { get; set; }
			}

			public class StoryCombination
			{
				public StoryCombination()
				{
					combinations = new List<string>();
				}
				public uint id { get; set; }
				public List<string> combinations { get; set; }
			}

			public class RewardCollection
			{
				public uint id { get; set; }
				public int level { get; set; }
				public int amount { get; set; }
			}

			public class TimeGames
			{
				public TimeGames()
				{
					active = new List<ActiveTimeGame>();
					completed = new List<uint>();
				}
				
				public class ActiveTimeGame
				{
					public uint id { get; set; }
					/// <summary>
					/// swordIds has no initializer, so it stays null unless assigned, unlike the
					/// lists that the constructors create.
					/// </summary>
					public List<uint> swordIds { get; set; }
					public int duration { get; set; }
					public int timesShortened { get; set; }
				}
				
				public List<ActiveTimeGame> active { get; set; }

				public List<uint> completed { get; set; }
			}

			public class CommunityGame
			{
				public uint id { get; set; }
				public int duration { get; set; }
				public int timesShortened { get; set; }
				public int score { get; set; }
				public int plays { get; set; }
			}

			public class DailyReward
			{
				public uint id { get; set; }
				public int step { get; set; }
				public int duration { get; set; }
				public int count { get; set; }
			}
		}
	}
}
