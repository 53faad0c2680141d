/*
 * Converts an XP value into a fractional rank by evaluating a serialized animation curve at that
 * value, and builds a name key from the rank's whole part. For example, a curve value of 3.4 gives
 * the key "player_rank_3" and a progress of 0.4.
 */
using UnityEngine;

namespace Common.User
{
    public class PlayerRank
    {
        public struct Info
        {
            public float Rank;
            public string RankNameKey;

            public float Progress
            {
                // Negative ranks give negative progress, because % keeps the sign of the dividend.
                get { return Rank % 1f; }
            }
        }

        [System.Serializable]
        public class Settings
        {
            public AnimationCurve LevelToRankCurve;
        }

        private readonly Settings _settings;

        [Zenject.Inject]
        public PlayerRank(Settings settings)
        {
            _settings = settings;
        }

        public Info GetRankInfoFromXP(int xp)
        {
            var rank = GetRankFromLevel(xp);
            var nameKey = GetRankName(Mathf.FloorToInt(rank));
            return new Info { Rank = rank, RankNameKey = nameKey };
        }

        public float GetRankFromLevel(int level)
        {
            return _settings.LevelToRankCurve.Evaluate(level);
        }

        private string GetRankName(int rank)
        {
            return "player_rank_" + rank;
        }
    }
}
