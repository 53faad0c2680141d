/*
 * Keeps a local copy of the player's state in step with the backend and answers game queries from
 * that copy. SyncPlayerState fetches the full state and the display name and stores them on the
 * shared Player object. After that, the event handlers attached in the constructor change the same
 * state objects in place for credits, unlocks, swords, jobs, time games, community games, daily
 * rewards, stories, trophies and achievements. Most handlers then fire content or player update
 * triggers so listeners can refresh. Every query reads through _playerState, so queries and
 * handlers rely on a state object that an earlier sync has stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Signals;
using UnityEngine;
using Zenject;
using Common.Signals.Event;
using GalnoRex.Content;
using GalnoRex;
using static GalnoRex.EventsResponseVO.Event;
using static GalnoRex.MeResponseVO;
using static GalnoRex.MeResponseVO.State;
using static GalnoRex.MeResponseVO.State.Jobs;
using static GalnoRex.MeResponseVO.State.TimeGames;
using RSG;
using Common.User;
using GalnoRex.Signals;
using Melvevia;
using Melvevia.Request;
using Melvevia.Response;

namespace Common.User
{
    public class PlayerController
    {
        private readonly Player _player;
        private readonly PlayerRank _playerRank;
        private readonly BackendService _backendService;
        private readonly MelveviaService _melveviaService;
        private readonly ContentUpdatedSignal.Trigger _contentUpdatedTrigger;
        private readonly PlayerUpdatedSignal.Trigger _playerUpdatedTrigger;
        private readonly PlayerJobStartedSignal.Trigger _playerJobStartedTrigger;
        private readonly PlayerJobCompletedSignal.Trigger _playerJobCompletedTrigger;
        private readonly AdventureJobStartedSignal.Trigger _adventureJobStartedTrigger;
        private readonly AdventureJobCompletedSignal.Trigger _adventureJobCompletedTrigger;
        private readonly DailyRewardEventSignal _dailyRewardEventSignal;
        private readonly CooldownController _cooldownController;

        /// <summary>
        /// Attaches one handler to each event signal here, so events raised before this instance
        /// exists are not applied to the cached state.
        /// </summary>
        [Inject]
        public PlayerController(Player player, PlayerRank playerRank,
            BackendService backendService, MelveviaService melveviaService, CooldownController cooldownController,
            ContentUpdatedSignal.Trigger contentUpdatedTrigger,
            PlayerUpdatedSignal.Trigger playerUpdatedTrigger,
            PlayerJobStartedSignal.Trigger playerJobStartedTrigger,
            PlayerJobCompletedSignal.Trigger playerJobCompletedTrigger,
            AdventureJobStartedSignal.Trigger adventureJobStartedTrigger,
            AdventureJobCompletedSignal.Trigger adventureJobCompletedTrigger,
            CreditsEventSignal creditsEventSignal,
            ContentItemUnlockEventSignal contentItemUnlockEventSignal,
            RewardCollectionUpgradeSignal rewardCollectionUpgradeSignal,
            SwordUnlockEventSignal swordUnlockEventSignal,
            RewardCollectionSignal rewardCollectionSignal,
            JobStartedEventSignal jobStartedEventSignal,
            JobCompletedEventSignal jobCompletedEventSignal,
            JobCompletedTaskEventSignal jobCompletedTaskEventSignal,
            JobStoppedEventSignal jobStoppedEventSignal,
            TimeGameStartedEventSignal timeGameStartedEventSignal,
            TimeGameCompletedEventSignal timeGameCompletedEventSignal,
            TimeGameShortenedEventSignal timeGameShortenedEventSignal,
            TimeGameStoppedEventSignal timeGameStoppedEventSignal,
            CommunityGameStartedEventSignal communityGameStartedEventSignal,
            CommunityGameCompletedEventSignal communityGameCompletedEventSignal,
            CommunityGameShortenedEventSignal communityGameShortenedEventSignal,
            DailyRewardEventSignal dailyRewardEventSignal,
            StoryCreatedEventSignal storyCreatedEventSignal,
            TrophyEventSignal trophyEventSignal,
            AchievementEventSignal achievementEventSignal)
        {
            _player = player;
            _playerRank = playerRank;
            _backendService = backendService;
            _melveviaService = melveviaService;
            _cooldownController = cooldownController;
            _contentUpdatedTrigger = contentUpdatedTrigger;
            _playerUpdatedTrigger = playerUpdatedTrigger;
            _playerJobStartedTrigger = playerJobStartedTrigger;
            _playerJobCompletedTrigger = playerJobCompletedTrigger;
            _adventureJobStartedTrigger = adventureJobStartedTrigger;
            _adventureJobCompletedTrigger = adventureJobCompletedTrigger;
            _dailyRewardEventSignal = dailyRewardEventSignal;

            // Each handler below changes the object returned by _player.PlayerState in place. A
            // later SyncPlayerState replaces that object, and those local edits are then lost.
            creditsEventSignal.Event += HandleCreditsEvent;
            contentItemUnlockEventSignal.Event += HandleContentItemUnlockEvent;
            swordUnlockEventSignal.Event += HandleSwordUnlockEvent;
            rewardCollectionUpgradeSignal.Event += HandleRewardCollectionUpgradeEvent;
            rewardCollectionSignal.Event += HandleRewardCollectionEvent;
            jobStartedEventSignal.Event += HandleJobStartedEvent;
            jobCompletedEventSignal.Event += HandleJobCompletedEvent;
            jobCompletedTaskEventSignal.Event += HandleJobCompletedTaskEvent;
            jobStoppedEventSignal.Event += HandleJobStoppedEvent;
            timeGameStartedEventSignal.Event += HandleTimeGameStartedEvent;
            timeGameCompletedEventSignal.Event += HandleTimeGameCompletedEvent;
            timeGameShortenedEventSignal.Event += HandleTimeGameShortenedEvent;
            timeGameStoppedEventSignal.Event += HandleTimeGameStoppedEvent;
            communityGameStartedEventSignal.Event += HandleCommunityGameStartedEvent;
            communityGameCompletedEventSignal.Event += HandleCommunityGameCompletedEvent;
            communityGameShortenedEventSignal.Event += HandleCommunityGameShortenedEvent;
            dailyRewardEventSignal.Event += HandleDailyRewardEvent;
            storyCreatedEventSignal.Event += HandleStoryCreatedEvent;
            trophyEventSignal.Event += HandleTrophyAddedEvent;
            achievementEventSignal.Event += HandleAchievementAddedEvent;
        }


        /// <summary>
        /// Reads _player.PlayerState again on every access and keeps no copy of its own. After
        /// HandleMeResponse swaps in a new state, every query and handler at once works on the new
        /// object.
        /// </summary>
        private MeResponseVO.State _playerState
        {
            get { return _player.PlayerState; }
        }

        /// <summary>
        /// Runs the state request and the display-name request side by side. Each fires the
        /// player-updated trigger on its own success, so listeners may see two fires per sync, in
        /// either order. The returned promise resolves only after both requests succeed.
        /// </summary>
        public IPromise SyncPlayerState()
        {
            // HandleMeResponse replaces the whole cached state with the server's copy. It does not
            // merge in any edits made earlier by the event handlers.
            IPromise mePromise = _backendService.Me()
                .Then(me => HandleMeResponse(me));

            mePromise.Done(
                () => {
                    _playerUpdatedTrigger.Fire();
                },
                e => Debug.LogFormat("Error getting me state: {0}", e)
            );
            
            // This request does not depend on the state request, so a name can arrive while the
            // state is still missing, or the other way round.
            IPromise displayNamePromise = _melveviaService.GetDisplayName()
                .Then(displayName => HandleMelveviaNameResponse(displayName));
            
            displayNamePromise.Done(
                () =>
                {
                    _playerUpdatedTrigger.Fire();
                },
                e => Debug.LogFormat("Error getting display name: {0}\n\n{1}", e, e.StackTrace)
            );

            // Rejects if either request fails. The Catch only logs, on a branch of its own, so
            // callers still see the failure.
            IPromise promise = Promise.All(mePromise, displayNamePromise);
            promise.Catch(e => Debug.Log("Error syncing player state!"))
                .Done();

            return promise;
        }

        public bool IsItemUnlocked(IContentItem item)
        {
            // An item that is not Locked counts as unlocked whatever the unlock list holds. A
            // locked item with id 7 counts as unlocked only if 7 is in GetUnlocks().
            return !item.Locked || _playerState.GetUnlocks().Contains(item.Id);
        }

        public bool IsItemUnlocked(uint id)
        {
            // Checks only the unlock list and ignores the item's Locked flag. An item that is
            // unlocked by default but missing from the list returns false here, while the
            // IContentItem overload returns true.
            return _playerState.GetUnlocks().Contains(id);
        }

        public bool IsSwordUnlocked(uint swordId)
        {
            // A sword counts as unlocked if any entry with that id exists in the list, whatever
            // its xp.
            return _playerState.swords.Any(sword => sword.id == swordId);
        }

        public bool IsTrophyUnlocked(uint trophyId)
        {
            return _playerState.trophies.Contains(trophyId);
        }
        
        public bool IsAchievementUnlocked(uint achievementId)
        {
            return _playerState.achievements.Contains(achievementId);
        }

        public bool IsVideoCombinationRewarded(uint videoId, string combination)
        {
            // Gathers the combinations from every story entry with this id and matches them with
            // string ==, which is an exact, case-sensitive comparison.
            return _playerState.storyCombinations
                .Where(sc => sc.id == videoId).SelectMany(sc => sc.combinations)
                .Any(c => c == combination);
        }
        
        public bool IsEligibleForDailyReward()
        {
            // A missing daily-reward record means not eligible. With a record, either a zero
            // duration or a zero id makes the player eligible. For example, id 4 with duration 0
            // is eligible, and id 4 with duration 3600 is not.
            return _playerState.dailyReward != null && (_playerState.dailyReward.duration == 0 || _playerState.dailyReward.id == 0);
        }

        /// <summary>
        /// This getter and the two below read dailyReward without a null check, so they need a
        /// daily-reward record to be present, as IsEligibleForDailyReward requires.
        /// </summary>
        public int GetDailyRewardStep()
        {
            return _playerState.dailyReward.step;
        }

        public uint GetDailyRewardId()
        {
            return _playerState.dailyReward.id;
        }

        public int GetDailyRewardCount()
        {
            return _playerState.dailyReward.count;
        }

        public int GetCredits()
        {
            return _playerState.credits;
        }

        public float GetLevelOfSword(uint id)
        {
            // A sword the player does not own still gets a level here, computed from the default
            // xp that GetXpOfSword returns.
            return XpUtils.SwordLevelFromXp(GetXpOfSword(id));
        }

        public int GetXpOfSword(uint id)
        {
            var swords = _playerState.swords;
            var sword = swords.FirstOrDefault(s => s.id == id);
            // A sword that is not in the list yields xp 1, not 0.
            return sword == null ? 1 : sword.xp;
        }

        public IEnumerable<Sword> GetNewSwords()
        {
            // "@new" is the C# escape for a field named with the keyword new. Only swords with
            // that flag set are returned.
            return _playerState.swords.Where(s => s.@new);
        }

        public string GetDisplayName()
        {
            return _player.Name;
        }
        
        public bool HasDisplayName()
        {
            // Both a null name and an empty name count as having no display name.
            return !String.IsNullOrEmpty(_player.Name);
        }
        
        /// <summary>
        /// Maps the service response to its displayName string. The same mapped promise goes back
        /// to the caller, so the caller receives the name as the server stored it.
        /// </summary>
        public IPromise<string> SetDisplayName(List<string> names)
        {
            IPromise<string> promise = _melveviaService.SetDisplayName(names)
                .Then(r => r.displayName);

            // The name is stored and the player-updated trigger fired only on success. This Done
            // has no rejection callback, so failures are left to the caller's own handling of the
            // returned promise.
            promise.Done(name =>
            {
                _player.Name = name;
                _playerUpdatedTrigger.Fire();
            });

            return promise;
        }

        public PlayerRank.Info GetRankInfo()
        {
            // Passes the summed sword level from GetLevel as the argument to GetRankInfoFromXP.
            return _playerRank.GetRankInfoFromXP(GetLevel());
        }

        public int GetLevel()
        {
            // Cuts each sword's level to a whole number before adding. Swords at levels 2.7 and
            // 1.4 give 2 + 1 = 3, not 4.
            return _playerState.swords.Sum(s => (int) XpUtils.SwordLevelFromXp(s.xp));
        }

        public IEnumerable<RewardCollection> GetPendingChests()
        {
            // Only reward collections with an amount above zero count as pending. Entries at zero
            // stay in the state but are skipped here.
            return _playerState.rewardCollections.Where(c => c.amount > 0);
        }

        public int GetSprayPaints(int level)
        {
            // Only levels 2 and 3 can hold spray paints. Level 1, zero, negatives and anything
            // above 3 return 0 without reading the upgrades.
            if (level <= 1 || level > 3)
            {
                return 0;
            }

            // Looks up the upgrade record for this level that HandleRewardCollectionUpgradeEvent
            // keeps. A level with no record yet gives 0.
            Upgrade upgrade = _playerState.upgrades.FirstOrDefault(u => u.level == level);
            return upgrade != null ? upgrade.amount : 0;
        }

		public int GetSilverSprayPaints()
		{
			return GetSprayPaints(2);
		}

		public int GetGoldSprayPaints()
		{
			return GetSprayPaints(3);
		}

        public IEnumerable<ActiveJob> GetActiveJobs()
        {
            // Guards against both a missing jobs object and a missing active list.
            // GetCompletedJobs below has neither guard, so it needs jobs to be present.
            if (_playerState.jobs == null)
            {
                return Enumerable.Empty<ActiveJob>();
            }

            if (_playerState.jobs.active == null)
            {
                return Enumerable.Empty<ActiveJob>();
            }

            return _playerState.jobs.active;
        }

        public IEnumerable<uint> GetCompletedJobs()
        {
            return _playerState.jobs.completed;
        }
        
        /// <summary>
        /// Removes the job from the local list at once without waiting for the backend. A later
        /// stop event for this id finds nothing to remove but still fires the content trigger.
        /// </summary>
        public void CancelJobImmediate(uint jobId)
        {
            _playerState.jobs.active.RemoveAll(j => j.id == jobId);
            _backendService.JobStop(jobId);
        }

        public CommunityGame GetCommunityGameOfId(uint id)
        {
            // Returns null when the player has no community game with this id.
            return _playerState.communityGames.FirstOrDefault(game => game.id == id);
        }

        public IEnumerable<CommunityGame> GetAllCommunityGames()
        {
            return _playerState.communityGames;
        }

        public IEnumerable<ActiveTimeGame> GetActiveTimeGames()
        {
            // Same null guards as GetActiveJobs. GetCompletedTimeGames needs timeGames to be
            // present.
            if (_playerState.timeGames == null)
            {
                return Enumerable.Empty<ActiveTimeGame>();
            }

            if (_playerState.timeGames.active == null)
            {
                return Enumerable.Empty<ActiveTimeGame>();
            }

            return _playerState.timeGames.active;
        }

        public IEnumerable<uint> GetCompletedTimeGames()
        {
            return _playerState.timeGames.completed;
        }

        public void CancelTimeGameImmediate(uint timeGameId)
        {
            // Removes the time game locally before the stop request is sent, in the same way as
            // CancelJobImmediate. No trigger fires here.
            _playerState.timeGames.active.RemoveAll(t => t.id == timeGameId);
            _backendService.TimeGameStop(timeGameId);
        }

        public override string ToString()
        {
            // A summary for logging. It reads jobs.completed and swords directly, so it needs a
            // synced state with those collections present.
            return $"[Player level {_playerState.level}({_playerState.jobs.completed.ToNiceString()}), " +
                   $"credits {_playerState.credits}, " +
                   $"unlocks {_playerState.GetUnlocks().ToNiceString()}, " +
                   $"swords {_playerState.swords.Count}, " +
                   $"jobs {_playerState.jobs.completed.ToNiceString()}]";
        }

        private IPromise HandleMeResponse(MeResponseVO me)
        {
            // Replaces the state reference as a whole. Handlers and queries switch to this object
            // through _playerState.
            _player.PlayerState = me.state;
            return Promise.Resolved();
        }
        
        private IPromise HandleMelveviaNameResponse(DisplayNameResponseVO displayName)
        {
            // Overwrites the name, even with a null or empty value from the response.
            // HasDisplayName would then report false.
            _player.Name = displayName.displayName;
            
            return Promise.Resolved();
        }

        /// <summary>
        /// Adds the id to the unlock collection, then fires the content trigger with that id and
        /// after it the player trigger. Listeners of either trigger therefore already see the new
        /// unlock.
        /// </summary>
        private void UnlockContentItem(uint id)
        {
            _playerState.GetUnlocks().Add(id);
            _contentUpdatedTrigger.Fire(id);
            _playerUpdatedTrigger.Fire();
        }

        private void HandleContentItemUnlockEvent(ContentItemUnlockData unlockData)
        {
            UnlockContentItem(unlockData.contentItemId);
        }

        private void HandleCreditsEvent(CreditsData credits)
        {
            // Adds the event amount to the credit total and then notifies listeners.
            _playerState.credits += credits.amount;
            _playerUpdatedTrigger.Fire();
        }

        private void HandleSwordUnlockEvent(SwordUnlockData swordData)
        {
            // A sword the player already owns gains the event amount as xp. A new sword starts
            // with that amount as its xp.
            Sword sword = _playerState.swords.FirstOrDefault(s => s.id == swordData.swordId);
            if (sword != null)
            {
                sword.xp += swordData.amount;
            }
            else
            {
                _playerState.swords.Add(new Sword
                {
                    id = swordData.swordId,
                    xp = swordData.amount
                });
            }

            // Sword ids are also entered in the content unlock list, so a sword unlock is seen by
            // IsItemUnlocked(uint) as well.
            UnlockContentItem(swordData.swordId);
        }

        private void HandleRewardCollectionEvent(RewardCollectionData rewardData)
        {
            // The level is taken only when a collection is first created. Later events for the
            // same id add to amount and ignore their level. No trigger fires here.
            RewardCollection collection = _playerState.rewardCollections.FirstOrDefault(c => c.id == rewardData.rewardCollectionId);
            if (collection == null)
            {
                collection = new RewardCollection
                {
                    id = rewardData.rewardCollectionId,
                    level = rewardData.level
                };
                _playerState.rewardCollections.Add(collection);
            }
            collection.amount += rewardData.amount;
        }

        private void HandleRewardCollectionUpgradeEvent(RewardCollectionUpgradeData upgradeData)
        {
            // Upgrades are keyed by level, one record per level, and GetSprayPaints reads them. An
            // event for an existing level adds to its amount.
            Upgrade upgrade = _playerState.upgrades.FirstOrDefault(u => u.level == upgradeData.level);
            if (upgrade != null)
            {
                upgrade.amount += upgradeData.amount;
            }
            else
            {
                _playerState.upgrades.Add(new Upgrade
                {
                    amount = upgradeData.amount,
                    level = upgradeData.level
                });
            }
        }

        private void HandleJobStartedEvent(JobStartedData jobData)
        {
            // Adds a new active entry at task 0 without checking for an existing one. A repeated
            // start event for the same id leaves two entries.
            _playerState.jobs.active.Add(new ActiveJob {id = jobData.jobId, nr = 0});
            _contentUpdatedTrigger.Fire(jobData.jobId);
            _playerJobStartedTrigger.Fire(jobData.jobId);
        }

        private void HandleJobCompletedEvent(JobCompletedData jobData)
        {
            // The job moves to the completed list only if it was active here. Both triggers fire
            // even for an unknown job id.
            ActiveJob job = _playerState.jobs.active.FirstOrDefault(g => g.id == jobData.jobId);
            if (job != null)
            {
                _playerState.jobs.active.Remove(job);
                _playerState.jobs.completed.Add(jobData.jobId);
            }
            _contentUpdatedTrigger.Fire(jobData.jobId);
            _playerJobCompletedTrigger.Fire(jobData.jobId);
        }

        private void HandleJobCompletedTaskEvent(JobCompletedTaskData taskData)
        {
            // Records the task number the job has reached. An unknown job id is ignored apart from
            // the content trigger.
            ActiveJob job = _playerState.jobs.active.FirstOrDefault(g => g.id == taskData.jobId);
            if (job != null)
            {
                job.nr = taskData.task;
            }
			
            _contentUpdatedTrigger.Fire(taskData.jobId);
        }

        private void HandleJobStoppedEvent(JobStoppedData jobData)
        {
            // A stopped job is dropped from the active list and is not added to the completed
            // list.
            ActiveJob job = _playerState.jobs.active.FirstOrDefault(g => g.id == jobData.jobId);
            if (job != null)
            {
                _playerState.jobs.active.Remove(job);
            }

            _contentUpdatedTrigger.Fire(jobData.jobId);
        }

        private void HandleTimeGameStartedEvent(TimeGameStartedData gameData)
        {
            // Like job starts, this adds an entry without checking for duplicates. The duration is
            // stored as the event gives it.
            _playerState.timeGames.active.Add(new ActiveTimeGame() {
                id = gameData.timeGameId, duration = gameData.duration});
            _contentUpdatedTrigger.Fire(gameData.timeGameId);
            _adventureJobStartedTrigger.Fire(gameData.timeGameId);
        }

        private void HandleTimeGameCompletedEvent(TimeGameCompletedData gameData)
        {
            // The game moves to the completed ids only when it was active. The triggers fire in
            // either case.
            ActiveTimeGame game = _playerState.timeGames.active.FirstOrDefault(g => g.id == gameData.timeGameId);
            if (game != null)
            {
                _playerState.timeGames.active.Remove(game);
                _playerState.timeGames.completed.Add(game.id);
            }

            _contentUpdatedTrigger.Fire(gameData.timeGameId);
            _adventureJobCompletedTrigger.Fire(gameData.timeGameId);
        }

        private void HandleTimeGameShortenedEvent(TimeGameShortenedData shortenData)
        {
            // Replaces the stored duration with the shortened value rather than taking an amount
            // off it.
            ActiveTimeGame game = _playerState.timeGames.active.FirstOrDefault(g => g.id == shortenData.timeGameId);
            if (game != null)
            {
                game.duration = shortenData.duration;
            }

            _contentUpdatedTrigger.Fire(shortenData.timeGameId);
        }

        private void HandleTimeGameStoppedEvent(TimeGameStoppedData gameData)
        {
            // Drops the game without recording it as completed, the same as a stopped job.
            ActiveTimeGame game = _playerState.timeGames.active.FirstOrDefault(g => g.id == gameData.timeGameId);
            if (game != null)
            {
                _playerState.timeGames.active.Remove(game);
            }
            _contentUpdatedTrigger.Fire(gameData.timeGameId);
        }

        private void HandleCommunityGameStartedEvent(CommunityGameStartedData gameData)
        {
            // A replayed game keeps its record. Plays rises by one (2 becomes 3), timesShortened
            // goes back to 0, and duration and score take the new values. A first play creates a
            // record with plays set to 1.
            CommunityGame existingGame = _playerState.communityGames.FirstOrDefault(g => g.id == gameData.communityGameId);
            if (existingGame != null)
            {
                existingGame.duration = gameData.duration;
                existingGame.plays++;
                existingGame.timesShortened = 0;
                existingGame.score = gameData.score;
            }
            else
            {
                _playerState.communityGames.Add(new CommunityGame
                {
                    id = gameData.communityGameId,
                    duration = gameData.duration,
                    plays = 1,
                    score = gameData.score,
                    timesShortened = 0
                });
            }
            
            // The cooldown is set on every start, using the same id and duration as the state
            // record.
            _cooldownController.SetCooldown(gameData.communityGameId, gameData.duration);
            _contentUpdatedTrigger.Fire(gameData.communityGameId);
        }

        private void HandleCommunityGameCompletedEvent(CommunityGameCompletedData gameData)
        {
            // Completion deletes the record instead of moving it to a completed list. The trigger
            // fires only if the game was known.
            CommunityGame game = _playerState.communityGames.FirstOrDefault(g => g.id == gameData.communityGameId);
            if (game != null)
            {
                _playerState.communityGames.Remove(game);
                _contentUpdatedTrigger.Fire(gameData.communityGameId);
            }
        }

        private void HandleCommunityGameShortenedEvent(CommunityGameShortenedData shortenData)
        {
            // Unlike the time-game handler, nothing happens for an unknown id, and no trigger
            // fires.
            CommunityGame game = _playerState.communityGames.FirstOrDefault(g => g.id == shortenData.communityGameId);
            if (game != null)
            {
                game.duration = shortenData.duration;
                _cooldownController.SetCooldown(shortenData.communityGameId, shortenData.duration);
                _contentUpdatedTrigger.Fire(shortenData.communityGameId);
            }
        }

        private void HandleDailyRewardEvent(DailyRewardData dailyRewardData)
        {
            // Creates the record if needed, then overwrites id, duration and step. Count is left
            // unchanged. After an event with a non-zero id and a non-zero duration,
            // IsEligibleForDailyReward returns false.
            DailyReward dailyreward = _playerState.dailyReward;
            if (dailyreward == null)
            {
                dailyreward = new DailyReward();
                _playerState.dailyReward = dailyreward;
            }
            dailyreward.id = dailyRewardData.dailyRewardId;
            dailyreward.duration = dailyRewardData.duration;
            dailyreward.step = dailyRewardData.nextStep;

            _playerUpdatedTrigger.Fire();
        }

        void HandleStoryCreatedEvent(StoryCombinationData storyCombinationData)
        {
            // Creates the story entry on first use, so the lookup in IsVideoCombinationRewarded
            // can find it.
            StoryCombination storyCombination = _playerState.storyCombinations
                .FirstOrDefault(c => c.id == storyCombinationData.storyId);
            if (storyCombination == null)
            {
                storyCombination = new StoryCombination {id = storyCombinationData.storyId};
                _playerState.storyCombinations.Add(storyCombination);
            }

            // Each combination is stored once. The player trigger fires only when the combination
            // is new.
            if (storyCombination.combinations.Any(c => c == storyCombinationData.combination) == false)
            {
                storyCombination.combinations.Add(storyCombinationData.combination);
                _playerUpdatedTrigger.Fire();
            }
        }
        
        private void HandleTrophyAddedEvent(TrophyData trophyData)
        {
            // A duplicate trophy id is only logged. The list stays unchanged and no trigger fires
            // for either outcome.
            if (_playerState.trophies.Contains(trophyData.trophy_id))
            {
                Debug.LogWarning("Trophy already added to completed TrophyList");
            }
            else
            {
                _playerState.trophies.Add(trophyData.trophy_id);
            }
        }
        
        private void HandleAchievementAddedEvent(AchievementData achievementData)
        {
            // Achievements follow the trophy rule: each id is kept once, a duplicate is logged,
            // and no trigger fires.
            if (_playerState.achievements.Contains(achievementData.achievement_id))
            {
                Debug.LogWarning("Achievement already added to completed AchievementList");
            }
            else
            {
                _playerState.achievements.Add(achievementData.achievement_id);
            }
        }
    }
}
