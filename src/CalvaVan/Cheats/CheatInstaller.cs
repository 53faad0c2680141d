/*
 * Registers debug console commands when constructed: LANG steps the localizer through a fixed
 * language list, and two share commands pass the console text or the save data to the Android
 * native share intent. The class also holds helpers that add towns, log pending promises, and feed
 * hand-written backend events into BackendEventResponseHandler as if a server had sent them. The
 * reward helper sends rewards, then swords, then chests, each as its own HandleEvents batch.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalnoRex;
using static GalnoRex.EventsResponseVO;
using RSG;
using UnityEngine;
using Zenject;

namespace CalvaVan.Cheats
{
    public class CheatInstaller
    {
        /// <summary>
        /// Index into the LANG language list; it starts at 0, but each press advances before
        /// applying, so the first press applies the second entry.
        /// </summary>
        private int _langIndex;

        /// <summary>
        /// Reused buffer for GetPendingPromisesString, emptied by setting Length to 0 instead of
        /// allocating a new builder per call.
        /// </summary>
        private StringBuilder _sb = new StringBuilder();

        public CheatInstaller(DebugConsole debugConsole, BackendService backendService,
            BackendEventResponseHandler backendEventResponse, Melvevia.MelveviaService melveviaService)
        {
            var languages = new List<string> {"en-US", "es-ES", "pt-BR", "it-IT", "ja-JP", "ko-KR", "po-PL"};
            debugConsole.AddCommand("LANG", () =>
            {
                // Advance then wrap: from index 6, the last entry, the increment gives 7, which
                // equals Count and resets the index to 0.
                _langIndex++;
                if (_langIndex >= languages.Count)
                {
                    _langIndex = 0;
                }

                Localizer.SetLanguage(languages[_langIndex], true);
                Debug.Log(languages[_langIndex]);
            });

            debugConsole.AddCommand("Send Debug",
                () =>
                {
                    // The lambda reads debugConsole.Text when the command runs, so it shares the
                    // console contents at that moment.
                    Prime31.EtceteraAndroid.shareWithNativeShareIntent(debugConsole.Text, "Debug log",
                        "Share debug log text", null);
                });
            debugConsole.AddCommand("Send Save", () =>
            {
                Prime31.EtceteraAndroid.shareWithNativeShareIntent(SaveData.GetSaveData(), "Save Data",
                    "Share save data", null);
            });
        }

        public void CheatAllTowns()
        {
            // Each call adds towns 0, 1 and 2 in one kingdom, because AddTowns passes its loop
            // counter as the town index.
            AddTowns(Kingdom.Rhyboflaven, 3);
            AddTowns(Kingdom.DinosaurKingdom, 3);
            AddTowns(Kingdom.Transylbria, 3);
            AddTowns(Kingdom.BarrenFaceland, 3);
            AddTowns(Kingdom.KeelhaulCove, 3);
        }

        private void AddTowns(Kingdom kingdom, int amount)
        {
            for (int i = 0; i < amount; i++)
            {
                MapDataController.Instance.AddTown(kingdom, i);
            }
        }

        private void LogPendingPromises()
        {
            Debug.Log(GetPendingPromisesString());
        }

        private string GetPendingPromisesString()
        {
            IEnumerable<IPromiseInfo> promises = Promise.GetPendingPromises();
            _sb.Length = 0;
            // Output looks like "2 pending promises: <5 'a'> <7 'b'> " with a trailing space; the
            // sequence is enumerated once for Count and again for the loop.
            _sb.AppendFormat("{0} pending promises: ", promises.Count());
            foreach (IPromiseInfo p in promises)
            {
                _sb.AppendFormat("<{0} '{1}'> ", p.Id, p.Name);
            }
            return _sb.ToString();
        }

        private void TriggerFakeRewards(BackendEventResponseHandler backendEventResponse)
        {
            var rewardEvents = new List<Event>
            {
                new Event { name = "credits", data = "{\"amount\":9876}" },
                new Event { name = "rewardCollectionUpgrade", data = "{\"level\": 2,\"amount\": 1}" },
                new Event
                {
                    name = "contentItemUnlock",
                    data = "{\"contentItemId\": 312,\"type\": \"character\",\"amount\": 1}"
                },
                new Event
                {
                    name = "contentItemUnlock",
                    data = "{\"contentItemId\": 10,\"type\": \"story\",\"amount\": 1}"
                }
            };
            // Holding the A key skips Shuffle, so the events reach the handler in the order
            // written here; each helper checks the key separately.
            if (!Input.GetKey(KeyCode.A))
            {
                rewardEvents.Shuffle();
            }
            backendEventResponse.HandleEvents(rewardEvents);
            // Swords and chests follow as two further batches, after the reward batch has been
            // handled.
            TriggerFakeSwords(backendEventResponse);
            TriggerFakeChests(backendEventResponse);
        }

        private void TriggerFakeChests(BackendEventResponseHandler backendEventResponse)
        {
            var chestEvents = new List<Event>
            {
                new Event {name = "rewardCollection", data = "{\"rewardCollectionId\":8,\"level\":1,\"amount\":1}"},
                new Event {name = "rewardCollection", data = "{\"rewardCollectionId\":8,\"level\":2,\"amount\":1}"},
                new Event {name = "rewardCollection", data = "{\"rewardCollectionId\":8,\"level\":3,\"amount\":1}"}
            };
            if (!Input.GetKey(KeyCode.A))
            {
                chestEvents.Shuffle();
            }
            backendEventResponse.HandleEvents(chestEvents);
        }

        private void TriggerFakeSwords(BackendEventResponseHandler backendEventResponse)
        {
            var swordEvents = new List<Event>
            {
                new Event { name = "swordUnlock", data = "{\"swordId\": 112,\"amount\": 1,\"levelUp\": 0}" },
                new Event { name = "swordUnlock", data = "{\"swordId\": 886,\"amount\": 2,\"levelUp\": 0}" },
                new Event { name = "swordUnlock", data = "{\"swordId\": 5,\"amount\": 200,\"levelUp\": 0}" }
            };
            if (!Input.GetKey(KeyCode.A))
            {
                swordEvents.Shuffle();
            }
            backendEventResponse.HandleEvents(swordEvents);
        }
    }
}
