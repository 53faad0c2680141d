/*
 * Fixed string keys, each ending in "Id", together with AllParams, an array holding all fifteen so
 * that code can iterate over them.
 */
namespace GalnoRex
{
    public static class ParamIds
    {
        public const string CommunityGame = "communityGameId";
        public const string DailyReward = "dailyRewardId";
        public const string ContentItem = "contentItemId";
        public const string Sword = "swordId";
        public const string RewardCollection = "rewardCollectionId";
        public const string RewardCollectionUpgrade = "rewardCollectionUpgradeId";
        public const string Story = "storyId";
        public const string Episode = "episodeId";
        public const string Character = "characterId";
        public const string CharacterVideo = "characterVideoId";
        public const string MapLocation = "mapLocationId";
        public const string Trophy = "trophyId";
        public const string Achievement = "achievementId";
        public const string Job = "jobId";
        public const string TimeGame = "timeGameId";
 
        /// <summary>
        /// Kept in step by hand with the constants above, so a new constant is missing here until
        /// it is added. The field is readonly, but its elements can still be reassigned.
        /// </summary>
        public static readonly string[] AllParams = {
            CommunityGame,
            DailyReward,
            ContentItem,
            Sword,
            RewardCollection,
            RewardCollectionUpgrade,
            Story,
            Episode,
            Character,
            CharacterVideo,
            MapLocation,
            Trophy,
            Achievement,
            Job,
            TimeGame
        };
    }
}
