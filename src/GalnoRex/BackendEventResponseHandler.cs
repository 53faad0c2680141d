/*
 * Dispatches backend events by name. Each known name is bound at construction to a handler that
 * deserializes the event's JSON data into a typed object and fires the signal for that type.
 * HandleResponse and HandleEvents walk the event list in order, so several events in one response
 * fire their signals in the order they are listed. Names with no entry are skipped without any log
 * or error.
 */
using System;
using System.Collections.Generic;
using Common.Json;
using GalnoRex.Signals;
using Zenject;

namespace GalnoRex
{
    public class BackendEventResponseHandler
    {
        private readonly IJsonDeserializer _jsonDeserializer;

        /// <summary>
        /// Event name to handler. Each handler closes over a trigger passed to the constructor, so
        /// the triggers are held by this map rather than by fields.
        /// </summary>
        private readonly Dictionary<string, Action<string>> _eventNameMap;

        [Inject]
        public BackendEventResponseHandler(IJsonDeserializer jsonDeserializer
                                            , CreditsEventSignal.Trigger creditsEventTrigger
                                            , RewardCollectionUpgradeSignal.Trigger rewardCollectionUpgradeTrigger
                                            , RewardCollectionSignal.Trigger rewardCollectionTrigger
                                            , CommunityGameCompletedEventSignal.Trigger communityGameCompletedEventTrigger
                                            , CommunityGameShortenedEventSignal.Trigger communityGameShortenedEventTrigger
                                            , CommunityGameStartedEventSignal.Trigger communityGameStartedEventTrigger
                                            , ContentItemUnlockEventSignal.Trigger contentItemUnlockEventTrigger
                                            , SwordUnlockEventSignal.Trigger swordUnlockEventTrigger
                                            , DailyRewardEventSignal.Trigger dailyRewardEventTrigger
                                            , BigDailyRewardEventSignal.Trigger bigDailyRewardEventTrigger
                                            , JobCompletedEventSignal.Trigger jobCompletedEventTrigger
                                            , JobCompletedTaskEventSignal.Trigger jobCompletedTaskEventTrigger
                                            , JobStartedEventSignal.Trigger jobStartedEventTrigger
                                            , JobStoppedEventSignal.Trigger jobStoppedEventTrigger
                                            , TimeGameCompletedEventSignal.Trigger timeGameCompletedEventTrigger
                                            , TimeGameShortenedEventSignal.Trigger timeGameShortenedEventTrigger
                                            , TimeGameStartedEventSignal.Trigger timeGameStartedEventTrigger
                                            , TimeGameStoppedEventSignal.Trigger timeGameStoppedEventTrigger
                                            , TrophyEventSignal.Trigger trophyEventTrigger
                                            , AchievementEventSignal.Trigger achievementTrigger
            )
        {
            _jsonDeserializer = jsonDeserializer;

            // Keys use the default string comparer, which is case-sensitive, so an event named
            // "Credits" would not match "credits" and would be skipped. Adding an event type needs
            // both a new constructor parameter and an entry here.
            _eventNameMap = new Dictionary<string, Action<string>>
            {
                { "credits"      ,   (data)  => { HandleEventData<EventsResponseVO.Event.CreditsData>(data, creditsEventTrigger);}},
                { "rewardCollectionUpgrade", (data) => {HandleEventData<EventsResponseVO.Event.RewardCollectionUpgradeData>(data, rewardCollectionUpgradeTrigger);}},
                { "rewardCollection", (data) => {HandleEventData<EventsResponseVO.Event.RewardCollectionData>(data, rewardCollectionTrigger);}},
                { "communityGameCompleted", (data) =>{ HandleEventData<EventsResponseVO.Event.CommunityGameCompletedData>(data, communityGameCompletedEventTrigger); }},
                { "communityGameShortened",   (data) =>{ HandleEventData<EventsResponseVO.Event.CommunityGameShortenedData>(data, communityGameShortenedEventTrigger); }},
                { "communityGameStarted", (data) =>{ HandleEventData<EventsResponseVO.Event.CommunityGameStartedData>(data, communityGameStartedEventTrigger); }},
                { "contentItemUnlock", (data) =>{ HandleEventData<EventsResponseVO.Event.ContentItemUnlockData>(data, contentItemUnlockEventTrigger); }},
                { "swordUnlock", (data) =>{ HandleEventData<EventsResponseVO.Event.SwordUnlockData>(data, swordUnlockEventTrigger); }},
                { "dailyReward", (data) =>{ HandleEventData<EventsResponseVO.Event.DailyRewardData>(data, dailyRewardEventTrigger); }},
                { "bigDailyReward", (data) =>{ HandleEventData<EventsResponseVO.Event.BigDailyRewardData>(data, bigDailyRewardEventTrigger); }},
                { "jobCompleted", (data) =>{ HandleEventData<EventsResponseVO.Event.JobCompletedData>(data, jobCompletedEventTrigger); }},
                { "jobCompletedTask", (data) =>{ HandleEventData<EventsResponseVO.Event.JobCompletedTaskData>(data, jobCompletedTaskEventTrigger); }},
                { "jobStarted", (data) =>{ HandleEventData<EventsResponseVO.Event.JobStartedData>(data, jobStartedEventTrigger); }},
                { "jobStopped", (data) =>{ HandleEventData<EventsResponseVO.Event.JobStoppedData>(data, jobStoppedEventTrigger); }},
                { "timeGameCompleted", (data) =>{ HandleEventData<EventsResponseVO.Event.TimeGameCompletedData>(data, timeGameCompletedEventTrigger); }},
                { "timeGameShortened", (data) =>{ HandleEventData<EventsResponseVO.Event.TimeGameShortenedData>(data, timeGameShortenedEventTrigger); }},
                { "timeGameStarted", (data) =>{ HandleEventData<EventsResponseVO.Event.TimeGameStartedData>(data, timeGameStartedEventTrigger); }},
                { "timeGameStopped", (data) =>{ HandleEventData<EventsResponseVO.Event.TimeGameStoppedData>(data, timeGameStoppedEventTrigger); }},
                { "trophy", (data) =>{ HandleEventData<EventsResponseVO.Event.TrophyData>(data, trophyEventTrigger); }},
                { "achievement", (data) =>{ HandleEventData<EventsResponseVO.Event.AchievementData>(data, achievementTrigger); }}
            };
        }

        public void HandleResponse(EventsResponseVO eventsResponse)
        {
            // eventsResponse itself must be non-null. Only a null events list is tolerated, by
            // HandleEvents.
            HandleEvents(eventsResponse.events);
        }

        public void HandleEvents(List<EventsResponseVO.Event> events)
        {
            // A response without events is a no-op rather than an error.
            if (events == null)
            {
                return;
            }

            foreach (var backendEvent in events)
            {
                var eventName = backendEvent.name;
                var eventData= backendEvent.data;

                // An unrecognized name does not stop the remaining events in the list from being
                // handled.
                if (!_eventNameMap.ContainsKey(eventName))
                {
                    continue;
                }

                // The data string is handed over unparsed, so its JSON shape must match the data
                // type bound to that name.
                _eventNameMap[eventName].Invoke(eventData);
            }
        }

        /// <summary>
        /// The trigger's type ties it to TData at compile time, so a map entry can't pair a data
        /// type with a signal of a different payload type.
        /// </summary>
        private void HandleEventData<TData>(string data, Signal<TData>.TriggerBase signal)
        {
            // The result is not checked: whatever the deserializer returns is fired. Any exception
            // it throws propagates out of HandleEvents and leaves later events in the list
            // unhandled.
            var eventData = _jsonDeserializer.Deserialize<TData>(data);
            signal.Fire(eventData);
        }
    }
}
