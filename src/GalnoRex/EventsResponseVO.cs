/*
 * Models a list of named events whose payload arrives as a string, plus one nested data class per
 * event kind, which the signals in GalnoRex.Signals carry. Nothing in these classes converts the
 * data string into those payload types.
 */
using System.Collections.Generic;
using GalnoRex.Content;

namespace GalnoRex
{
	public class EventsResponseVO
	{

		public List<Event> events { get; set; }
		
		public class Event
		{
			/// <summary>
			/// name tells the event kinds apart; data keeps the raw payload text, which is meant to
			/// become one of the nested classes below.
			/// </summary>
			public string name { get; set; }
			public string data { get; set; }

			/**
			 * Credits.
			 */
			public class CreditsData
			{
				public int amount { get; set; }
			}

			/**
			 * Upgrade
			 */
			public class RewardCollectionUpgradeData
			{
				/// <summary>
				/// Unlike RewardCollectionData, the upgrade payload carries no rewardCollectionId,
				/// only the level and amount.
				/// </summary>
				public int level { get; set; }
				public int amount { get; set; }
			}

			/**
			 * Community Game
			 */
			public class CommunityGameCompletedData
			{
				public uint communityGameId { get; set; }
			}

			public class CommunityGameShortenedData
			{
				public uint communityGameId { get; set; }
				public int duration { get; set; }
			}

			public class CommunityGameStartedData
			{
				/// <summary>
				/// The started payload adds score to the id and duration that the shortened payload
				/// also carries.
				/// </summary>
				public uint communityGameId { get; set; }
				public int duration { get; set; }
				public int score { get; set; }
			}

			/**
			 * ContentItems
			 */
			public class ContentItemUnlockData
			{
				/// <summary>
				/// type uses ContentType from GalnoRex.Content.
				/// </summary>
				public uint contentItemId { get; set; }
				public ContentType type { get; set; }
				public int amount { get; set; }
			}
			
			
			/**
			* Swords
			*/
			public class SwordUnlockData
			{
				public uint swordId { get; set; }
				public int amount { get; set; }
				public int levelUp { get; set; }
			}
			
			/**
			 * DailyRewards
			 */
			public class DailyRewardData
			{
				public uint dailyRewardId { get; set; }
				public int step { get; set; }
				public int nextStep { get; set; }
				public int duration { get; set; }
			}

			public class BigDailyRewardData
			{
				public uint dailyRewardId { get; set; }
			}

			/**
			* Jobs
			*/
			public class JobCompletedData
			{
				public uint jobId { get; set; }
			}

			public class JobCompletedTaskData
			{
				public uint jobId { get; set; }
				public int task { get; set; }
			}

			public class JobStartedData
			{
				public uint jobId { get; set; }
			}

			public class JobStoppedData
			{
				public uint jobId { get; set; }
			}

			/**
			* RewardCollection
			*/
			public class RewardCollectionData
			{
				public uint rewardCollectionId { get; set; }
				public int level { get; set; }
				public int amount { get; set; }
			}

			/**
			* TimeGames
			*/
			public class TimeGameCompletedData
			{
				public uint timeGameId { get; set; }
			}

			public class TimeGameShortenedData
			{
				public uint timeGameId { get; set; }
				public int duration { get; set; }
			}

			public class TimeGameStartedData
			{
				public uint timeGameId { get; set; }
				public int duration { get; set; }
			}

			public class TimeGameStoppedData
			{
				public uint timeGameId { get; set; }
			}

			/**
			 * Story system
			 */
			public class StoryCombinationData
			{
				public uint storyId { get; set; }
				/// <summary>
				/// combination is a single string here, while MeResponseVO's StoryCombination keeps
				/// a list of them for each story.
				/// </summary>
				public string combination { get; set; }
			}
			/**
			* Trophies
			*/
			public class TrophyData
			{
				/// <summary>
				/// trophy_id and achievement_id keep underscore names, unlike the camelCase ids of
				/// the other payloads.
				/// </summary>
				public uint trophy_id { get; set; }
			}
			/**
			* Achievements
			*/
			public class AchievementData
			{
				public uint achievement_id { get; set; }
			}
		}
		
	}
}
