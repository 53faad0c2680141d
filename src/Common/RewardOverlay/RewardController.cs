/*
 * Turns backend reward signals into a queue of presentation actions and plays them one at a time
 * inside an additively loaded overlay scene. Signal handlers filter each event and insert a
 * closure into a linked list at a cursor position, and each insert also starts the overlay scene
 * loading. A caller then runs StartShowingRewards and keeps calling TriggerNextReward, which
 * removes the head, waits for the scene and raises one of the public events. Once the list is
 * empty, the overlay promise resolves, per-session state is reset and the scene is unloaded. Chest
 * opening and ad upgrades move the cursor or pause queuing around their backend requests.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GalnoRex;
using CalvaVan.Utils;
using Common.User;
using Common.Content;
using RSG;
using GalnoRex.Signals;
using Common.Signals;

namespace Common.RewardOverlay
{
    public class RewardController : System.IDisposable
    {
        /// <summary>
        /// A queued presentation: a closure that raises one public event with the data captured
        /// when it was queued.
        /// </summary>
        private delegate void RewardAction();

        /// <summary>
        /// Inspector-edited values; RewardOverlayScene names the scene that is loaded additively
        /// for a session and unloaded by name when it ends.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            [SerializeField, SceneSelect]
            private string _rewardOverlayScene;
            [SerializeField, Tooltip("The code the backend uses to identify this app with (\"mm\" for CalvaVan, \"syq\" for SurelyYouQuest etc.)")]
            private string _appIdCode;
            /// <summary>
            /// When set, closing the overlay asks the backend to clear the player's new-sword
            /// status.
            /// </summary>
            [SerializeField]
            private bool _clearNewRewardStatus;
            /// <summary>
            /// Age limit, in days, for replaying swords banked by another app; a sword this old or
            /// older is skipped.
            /// </summary>
            [SerializeField]
            private int _bankedRewardTimeoutDays;
            /// <summary>
            /// When false, nothing starts listening automatically and a caller must call
            /// StartListeningToRewardEvents.
            /// </summary>
            [SerializeField]
            private bool _startListeningOnAppStart = true;

            public string RewardOverlayScene => _rewardOverlayScene;
            public bool StartListeningOnAppStart => _startListeningOnAppStart;
            public string AppIdCode => _appIdCode;
            public int BankedRewardTimeoutDays => _bankedRewardTimeoutDays;
            public bool ClearNewRewardStatus => _clearNewRewardStatus;
        }

        private readonly SceneLoader _sceneLoader;
        private readonly BackendService _backendService;
        private readonly PlayerController _playerController;
        private readonly Settings _settings;
        private readonly IContentAvailability _contentAvailability;

        /// <summary>
        /// Pending presentations in play order; TriggerNextReward always takes from the head.
        /// </summary>
        private readonly LinkedList<RewardAction> _rewardStream = new LinkedList<RewardAction>();
        /// <summary>
        /// Non-null for the length of one overlay session; CloseRewardOverlay resolves it and
        /// clears it.
        /// </summary>
        private Promise _rewardOverlayPromise;
        /// <summary>
        /// Shared by every OpenRewardOverlay call in a session so the scene loads once; comparing
        /// against it detects a load that finished after its session closed.
        /// </summary>
        private Promise _sceneLoadPromise;
        /// <summary>
        /// Node after which the next reward is inserted; null means insert at the head. After a
        /// reset, rewards therefore go to the front in arrival order: A then B gives A, B, then any
        /// older entries.
        /// </summary>
        private LinkedListNode<RewardAction> _rewardStreamCursor;

        private readonly CreditsEventSignal _creditsEventSignal;
        private readonly BigDailyRewardEventSignal _bigDailyRewardSignal;
        private readonly AppDidStartSignal _appDidStartSignal;
        private readonly LoggedOutSignal _loggedOutSignal;
        private readonly RewardCollectionSignal _rewardCollectionSignal;
        private readonly ContentItemUnlockEventSignal _contentItemUnlockEventSignal;
        private readonly RewardCollectionUpgradeSignal _rewardCollectionUpgradeSignal;
        private readonly SwordUnlockEventSignal _swordUnlockEventSignal;
        /// <summary>
        /// Nesting count for SuppressRewardQueuing; while it is above zero, queued rewards are
        /// dropped, not deferred.
        /// </summary>
        private int _suppressQueueStack;
        private bool _listeningToRewardEvents;

        [Zenject.Inject]
        public RewardController(
            SceneLoader sceneLoader,
            BackendService backendService,
            PlayerController playerController,
            Settings settings,
            IContentAvailability contentAvailability,
            RewardCollectionSignal rewardCollectionSignal,
            RewardCollectionUpgradeSignal rewardCollectionUpgradeSignal,
            SwordUnlockEventSignal swordUnlockEventSignal,
            ContentItemUnlockEventSignal contentItemUnlockEventSignal,
            CreditsEventSignal creditsEventSignal,
            BigDailyRewardEventSignal bigDailyRewardSignal,
            AppDidStartSignal appDidStartSignal,
            LoggedOutSignal loggedOutSignal
        )
        {
            _sceneLoader = sceneLoader;
            _backendService = backendService;
            _playerController = playerController;
            _settings = settings;
            _contentAvailability = contentAvailability;
            _rewardCollectionSignal = rewardCollectionSignal;
            _rewardCollectionUpgradeSignal = rewardCollectionUpgradeSignal;
            _swordUnlockEventSignal = swordUnlockEventSignal;
            _contentItemUnlockEventSignal = contentItemUnlockEventSignal;
            _creditsEventSignal = creditsEventSignal;
            _bigDailyRewardSignal = bigDailyRewardSignal;
            _appDidStartSignal = appDidStartSignal;
            _loggedOutSignal = loggedOutSignal;

            // Subscribed only when configured, and Dispose checks the same flag so it undoes
            // exactly what was done here.
            if (_settings.StartListeningOnAppStart)
            {
                _appDidStartSignal.Event += StartListeningToRewardEvents;
            }
            // A logout stops reward handling until listening is started again.
            _loggedOutSignal.Event += UnsubscribeFromRewardEvents;

            MoveStreamCursorToStart();
        }

        public void Dispose()
        {
            if (_settings.StartListeningOnAppStart)
            {
                _appDidStartSignal.Event -= StartListeningToRewardEvents;
            }
            _loggedOutSignal.Event -= UnsubscribeFromRewardEvents;
            StopListeningToRewardEvents();
        }

        /// <summary>
        /// Each event starts with an empty handler, so invoking it with no subscribers does not
        /// throw.
        /// </summary>
        public event System.Action<GalnoRex.EventsResponseVO.Event.CreditsData> OnCredits = _ => { };
        public event System.Action<GalnoRex.EventsResponseVO.Event.ContentItemUnlockData> OnContentItem = _ => { };
        public event System.Action<GalnoRex.EventsResponseVO.Event.SwordUnlockData> OnSwordUnlock = _ => { };
        public event System.Action<GalnoRex.MeResponseVO.State.Sword> OnBankedSwordUnlock = _ => { };
        public event System.Action<GalnoRex.EventsResponseVO.Event.RewardCollectionData> OnChest = _ => { };
        public event System.Action<GalnoRex.EventsResponseVO.Event.RewardCollectionUpgradeData> OnSpraypaint = _ => { };

        public void StartListeningToRewardEvents() => StartListeningToRewardEvents(true);

        public void StartListeningToRewardEvents(bool showPendingRewards)
        {
            // Removing first keeps repeated starts from attaching each handler twice, which would
            // queue every reward twice.
            UnsubscribeFromRewardEvents();
            SubscribeToRewardEvents();

            // Swords are queued before chests, so after a cursor reset they play first.
            if (showPendingRewards)
            {
                ShowBankedSwords();
                ShowPendingChests();
            }
        }

        public void StopListeningToRewardEvents()
        {
            UnsubscribeFromRewardEvents();
        }

        public void StartShowingRewards()
        {
            Debug.LogFormat("<color=#ff0>ShowFirstReward()</color>");

            // Created before the first reward so WaitUntilOverlayIsClosed has something to wait
            // on; if the queue is empty, the overlay closes at once.
            EnsureRewardPromise();
            TriggerNextReward();
        }

        /// <summary>
        /// Plays back one reward and triggers it's overlay event
        /// </summary>
        /// <returns>Whether or not any remaining rewards are left</returns>
        public bool TriggerNextReward()
        {
            if (_rewardStream.Any())
            {
                RewardAction reward = _rewardStream.First();
                _rewardStream.RemoveFirst();

                // The action runs only after the overlay scene has loaded. Its node is already
                // removed, so a second call plays the next reward even before this one appears.
                OpenRewardOverlay().Done(
                    () =>
                        reward.Invoke()
                    );

                return true;
            }
            else
            {
                // An empty queue ends the session; this does nothing if no session is open.
                CloseRewardOverlay();
                return false;
            }
        }

        public IPromise WaitUntilOverlayIsClosed()
        {
            // With no open session, callers get an already resolved promise.
            return _rewardOverlayPromise ?? Promise.Resolved();
        }

        #region REWARD COLLECTIONS
        public IPromise OpenChest(GalnoRex.EventsResponseVO.Event.RewardCollectionData chestData)
        {
            return OpenChestImpl(chestData);
        }

        public IPromise UpgradeChest(GalnoRex.EventsResponseVO.Event.RewardCollectionData chestData)
        {
            // Only levels 1 and 2 can move up, and only if the player has spray paint for the
            // target level; otherwise it completes at once without a request.
            if (chestData.level >= 3 ||
                chestData.level <= 0 ||
                _playerController.GetSprayPaints(chestData.level + 1) == 0)
            {
                return Promise.Resolved();
            }
            // Given the guard, level 1 becomes 2 and level 2 becomes 3.
            int upgradedLevel = Mathf.Clamp(chestData.level + 1, 1, 3);
            return OpenChestImpl(chestData, upgradedLevel);
        }

        public IPromise UpgradeChestWithAd(GalnoRex.EventsResponseVO.Event.RewardCollectionData chestData)
        {
            if (chestData.level >= 3 || chestData.level <= 0)
            {
                return Promise.Resolved();
            }

            // Rewards signalled while the ad request is pending are dropped, not shown.
            SuppressRewardQueuing();

            // Queuing resumes on both paths, failure and success, so the counter does not stay
            // raised; a failure still rejects the returned promise.
            IPromise<EventsResponseVO> adReward = _backendService.GetRewardCollectionUpgradeFromAd(chestData.level + 1);
            adReward.Catch(_ => ResumeRewardQueuing());
            return adReward
                .Then(vo =>
                    {
                        ResumeRewardQueuing();

                        // The upgrade itself still goes through UpgradeChest, including its spray
                        // paint check.
                        return UpgradeChest(chestData);
                    });
        }

        private void MoveStreamCursorToStart()
        {
            _rewardStreamCursor = null;
        }

        private void MoveStreamCursorToEnd()
        {
            _rewardStreamCursor = _rewardStream.Last;
        }

        private IPromise OpenChestImpl(GalnoRex.EventsResponseVO.Event.RewardCollectionData chestData, int? upgradedLevel = null)
        {
            // Rewards arriving while the open request is pending go to the head of the queue,
            // ahead of older entries. Once it succeeds, the cursor moves to the last node so later
            // rewards append.
            MoveStreamCursorToStart();

            return _backendService.RewardCollectionOpen(chestData.rewardCollectionId, chestData.level, upgradedLevel)
                .Then(vo =>
                {
                    MoveStreamCursorToEnd();

                    return Promise.Resolved();
                });
        }
        #endregion

        #region DAILY REWARDS
        public IPromise GetDailyReward(GalnoRex.Content.DailyRewardVO.Slot slot, uint dailyRewardId)
        {
            // The backend result is discarded; callers learn only completion or failure.
            return _backendService.DailyRewardGet(dailyRewardId, slot.slotNumber)
                .Then(vo => Promise.Resolved());
        }
        #endregion

        #region PRIVATE

        private void EnsureRewardPromise()
        {
            if (_rewardOverlayPromise == null)
            {
                _rewardOverlayPromise = new Promise();
            }
        }
        #endregion

        #region EVENTS
        private void SubscribeToRewardEvents()
        {
            _listeningToRewardEvents = true;

            _creditsEventSignal.Event += HandleCreditsEvent;
            _swordUnlockEventSignal.Event += HandleSwordUnlockEvent;
            _contentItemUnlockEventSignal.Event += HandleContentItemUnlockEvent;
            _rewardCollectionSignal.Event += HandleRewardCollectionEvent;
            _rewardCollectionUpgradeSignal.Event += HandleRewardCollectionUpgradeEvent;
            _bigDailyRewardSignal.Event += HandleBigDailyRewardEvent;
        }

        private void UnsubscribeFromRewardEvents()
        {
            _creditsEventSignal.Event -= HandleCreditsEvent;
            _swordUnlockEventSignal.Event -= HandleSwordUnlockEvent;
            _contentItemUnlockEventSignal.Event -= HandleContentItemUnlockEvent;
            _rewardCollectionSignal.Event -= HandleRewardCollectionEvent;
            _rewardCollectionUpgradeSignal.Event -= HandleRewardCollectionUpgradeEvent;
            _bigDailyRewardSignal.Event -= HandleBigDailyRewardEvent; 

            _listeningToRewardEvents = false;
        }

        private void ShowPendingChests()
        {
            // Pending chests are turned into event data and fed through the normal handler, so the
            // same amount and availability filters apply.
            IEnumerable<GalnoRex.MeResponseVO.State.RewardCollection> pendingChests = _playerController.GetPendingChests();

            if (!pendingChests.Any())
            {
                return;
            }
            foreach (GalnoRex.MeResponseVO.State.RewardCollection state in pendingChests)
            {
                GalnoRex.EventsResponseVO.Event.RewardCollectionData data = new GalnoRex.EventsResponseVO.Event.RewardCollectionData
                {
                    rewardCollectionId = state.id,
                    amount = state.amount,
                    level = state.level
                };

                HandleRewardCollectionEvent(data);
            }

            OpenRewardOverlay();
        }

        private void ShowBankedSwords()
        {
            // Only recent swords from other apps are replayed here; see BankedSwordShouldShow.
            IEnumerable<GalnoRex.MeResponseVO.State.Sword> unseenSwords = _playerController.GetNewSwords().Where(BankedSwordShouldShow);

            if (!unseenSwords.Any())
            {
                return;
            }
            foreach (GalnoRex.MeResponseVO.State.Sword sword in unseenSwords)
            {
                HandleBankedSwordUnlockEvent(sword);
            }

            OpenRewardOverlay();
        }

        private bool BankedSwordShouldShow(GalnoRex.MeResponseVO.State.Sword sword)
        {
            // Example: with a 7 day limit, a sword from another app banked 3 days ago shows and
            // one banked 10 days ago does not. A sword carrying this app's own code never shows.
            return
                sword.app != _settings.AppIdCode &&
                (System.DateTimeOffset.UtcNow - sword.time.ToDateTimeOffset()).TotalDays < _settings.BankedRewardTimeoutDays;
        }

        private void CloseRewardOverlay()
        {
            if (_rewardOverlayPromise == null)
            {
                return;
            }

            // Releases every caller waiting on WaitUntilOverlayIsClosed.
            _rewardOverlayPromise.Resolve();

            if (_settings.ClearNewRewardStatus)
            {
                _backendService.ClearNewSwords();
            }

            MoveStreamCursorToStart();
            // Clearing the load promise marks any scene load still running as stale, so its
            // completion unloads the scene instead of resolving.
            _sceneLoadPromise = null;
            _rewardOverlayPromise = null;

            SceneManager.UnloadScene(_settings.RewardOverlayScene);
        }

        private IPromise OpenRewardOverlay()
        {
            EnsureRewardPromise();

            // All callers in one session share a single load.
            if (_sceneLoadPromise != null)
            {
                return _sceneLoadPromise;
            }

            Promise sceneLoadPromise = new Promise();
            _sceneLoadPromise = sceneLoadPromise;
            _sceneLoadPromise.Done();

            // A scene that is already loaded is reused without loading it again.
            if (SceneManager.GetSceneByName(_settings.RewardOverlayScene).isLoaded)
            {
                _sceneLoadPromise.Resolve();
            }
            else
            {
                _sceneLoader.LoadScene(_settings.RewardOverlayScene, LoadSceneMode.Additive)
                    .Done(() =>
                    {
                        // An overlay closed while its scene loaded could not unload it then; it
                        // goes now, and a later session keeps its own load.
                        if (_sceneLoadPromise != sceneLoadPromise)
                        {
                            SceneManager.UnloadScene(_settings.RewardOverlayScene);
                            return;
                        }
                        sceneLoadPromise.Resolve();
                    });
            }

            return _sceneLoadPromise;
        }

        private void SuppressRewardQueuing()
        {
            _suppressQueueStack++;
        }

        private void ResumeRewardQueuing()
        {
            // Clamped so an extra resume cannot push the count below zero and cancel out a later
            // suppress.
            _suppressQueueStack--;

            _suppressQueueStack = Mathf.Max(0, _suppressQueueStack);
        }

        private void HandleCreditsEvent(GalnoRex.EventsResponseVO.Event.CreditsData credits)
        {
            // A zero or negative amount means there is nothing to show.
            if (credits.amount <= 0)
            {
                return;
            }

            QueueRewardAction(() => OnCredits(credits));
        }

        private void HandleContentItemUnlockEvent(GalnoRex.EventsResponseVO.Event.ContentItemUnlockData unlockData)
        {
            // Items the content layer reports as unavailable are skipped, as are empty amounts.
            if (unlockData.amount <= 0 ||
                !_contentAvailability.IsAvailable(unlockData.contentItemId))
            {
                return;
            }

            QueueRewardAction(() => OnContentItem(unlockData));
        }

        private void HandleSwordUnlockEvent(GalnoRex.EventsResponseVO.Event.SwordUnlockData swordData)
        {
            if (swordData.amount <= 0 ||
                !_contentAvailability.IsAvailable(swordData.swordId))
            {
                return;
            }

            QueueRewardAction(() => OnSwordUnlock(swordData));
        }

        private void HandleBankedSwordUnlockEvent(GalnoRex.MeResponseVO.State.Sword swordData)
        {
            if (!_contentAvailability.IsAvailable(swordData.id))
            {
                return;
            }
            QueueRewardAction(() => OnBankedSwordUnlock(swordData));
        }

        private void HandleRewardCollectionEvent(GalnoRex.EventsResponseVO.Event.RewardCollectionData chestData)
        {
            if (chestData.amount <= 0 ||
                !_contentAvailability.IsAvailable(chestData.rewardCollectionId))
            {
                return;
            }

            // One presentation per chest: an amount of 3 queues three actions sharing the same
            // data.
            for (int i = 0; i < chestData.amount; ++i)
            {
                QueueRewardAction(() => OnChest(chestData));
            }
        }

        private void HandleRewardCollectionUpgradeEvent(GalnoRex.EventsResponseVO.Event.RewardCollectionUpgradeData upgradeData)
        {
            if (upgradeData.amount <= 0)
            {
                return;
            }

            QueueRewardAction(() => OnSpraypaint(upgradeData));
        }

        private void HandleBigDailyRewardEvent(GalnoRex.EventsResponseVO.Event.BigDailyRewardData dailyRewardData)
        {
        }

        private void QueueRewardAction(RewardAction rewardAction)
        {
            if (_suppressQueueStack > 0)
            {
                Debug.LogFormat("Suppressed: {0}", rewardAction);
                return;
            }

            // The cursor becomes the new node, so the next reward goes after it. The List check
            // covers a cursor whose node TriggerNextReward has already removed; in that case the
            // reward goes to the head.
            _rewardStreamCursor = _rewardStreamCursor != null && _rewardStreamCursor.List != null
                ? _rewardStream.AddAfter(_rewardStreamCursor, rewardAction)
                : _rewardStream.AddFirst(rewardAction);

            // Each queued reward starts the overlay scene load, or reuses the load already
            // running.
            OpenRewardOverlay().Done();
        }
        #endregion
    }
}
