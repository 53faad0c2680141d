/*
 * Holds the enemy level and the wave budget with its bounds, and keeps them between sessions
 * through an archive. The constructor and Reset write the start values, and Load falls back to the
 * same values for each missing key, so a fresh save and a reset give the same state. Only the
 * upper bound of the budget is stored; the lower bound is fixed.
 */
namespace SyradexSword
{
    /// <summary>
    /// How hard the encounters are: the enemies' level and the wave budget, which grows with won
    /// encounters up to the maximum and shrinks on a defeat down to the minimum.
    /// </summary>
    public class Difficulty : IArchivable
    {
        #region Fields

        private const int StartEnemyLevel = 1;
        private const int StartWaveBudget = 10;
        private const int LowestWaveBudget = 5;
        private const int StartMaxWaveBudget = 20;

        #endregion

        #region Constructors

        public Difficulty()
        {
            Reset();
        }

        #endregion

        #region Properties

        public int EnemyLevel
        {
            get; set;
        }

        public int WaveBudget
        {
            get; set;
        }

        /// <summary>
        /// Always 5 and never saved, unlike MaxWaveBudget, which starts at 20 and can be set.
        /// </summary>
        public int MinWaveBudget
        {
            get { return LowestWaveBudget; }
        }

        public int MaxWaveBudget
        {
            get; set;
        }

        #endregion

        #region Functions

        public void Reset()
        {
            EnemyLevel = StartEnemyLevel;
            WaveBudget = StartWaveBudget;
            MaxWaveBudget = StartMaxWaveBudget;
        }

        #endregion

        #region IArchivable members

        public void Load(Archive archive)
        {
            // Nothing here clamps WaveBudget between MinWaveBudget and MaxWaveBudget; stored
            // values are taken as they are.
            EnemyLevel = archive.LoadInt("enemyLevel", StartEnemyLevel);
            WaveBudget = archive.LoadInt("waveBudget", StartWaveBudget);
            MaxWaveBudget = archive.LoadInt("maxWaveBudget", StartMaxWaveBudget);
        }

        public void Save(Archive archive)
        {
            // The key strings must match those read in Load, or the saved value is not found and
            // the start value comes back.
            archive.Save("enemyLevel", EnemyLevel);
            archive.Save("waveBudget", WaveBudget);
            archive.Save("maxWaveBudget", MaxWaveBudget);
        }

        #endregion
    }
}
