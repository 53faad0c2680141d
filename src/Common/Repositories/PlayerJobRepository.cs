using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository class for parsing and holding content information about player jobs in the game. Keeps track of the tutorialJob so it can be used in Zenject.
    /// </summary>
    public sealed class PlayerJobRepository : BaseRepository<JobVO>
    {
        private PlayerJob _tutorialJob;
        private readonly HashSet<PlayerJob> _playerJobs = new HashSet<PlayerJob>();
        
        [Inject]
        public PlayerJobRepository(ContentManager contentManager, ContentUsageTracker contentUsage) : base(
            ContentType.job, contentManager, contentUsage)
        {
        }
        /// <summary>
        /// Property for fetching the tutorial PlayerJob.
        /// </summary>
        public PlayerJob TutorialJob => _tutorialJob;

        protected override void OnAddContentData(IEnumerable<JobVO> content)
        {
            _playerJobs.Clear();
            // Reset so a content update without a tutorial job leaves TutorialJob null rather than
            // stale.
            _tutorialJob = null;
            // Order is the job's position in the content, starting at 0, so the first job gets 0
            // and the third gets 2.
            int order = 0;
            foreach (var vo in content)
            {
                var job = new PlayerJob(vo, order++);
                _playerJobs.Add(job);
                // If several jobs are tutorial jobs, the last one in content order is kept.
                if (job.IsTutorialJob) //Pattern checking for tutorialJob.
                {
                    _tutorialJob = job;
                }
            }
        }
        /// <summary>
        /// Gets all PlayerJobs.
        /// </summary>
        /// <returns>Enumerable containing all playerjobs</returns>
        public IEnumerable<PlayerJob> GetAllPlayerJobs()
        {
            return _playerJobs;
        }
        /// <summary>
        /// Gets a PlayerJob given an id.
        /// </summary>
        /// <param name="id">ID to look for</param>
        /// <returns>PlayerJob with identical id number</returns>
        public PlayerJob GetPlayerJobById(uint id)
        {
            // Null when no job has this id.
            return _playerJobs.FirstOrDefault(j => j.Id == id);
        }
    }
}
