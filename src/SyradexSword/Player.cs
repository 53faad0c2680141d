/*
 * Acts as the single player object that owns the saved game state and forms the root of the save
 * tree. Awake registers the instance, throwing if one already exists, and creates the party,
 * difficulty and ad timers that Load later fills, so Awake must run before any load. Save and Load
 * handle the player's own values and then nest the party, difficulty, ads, map data, health items,
 * sword collection and trophy data under their own keys. ResetBase and NewGameUp clear progress in
 * place and save the result immediately.
 */
#region Using Directives
using System;
using UnityEngine;


using RSG;
using UnityEngine.Networking;

#endregion

namespace SyradexSword
{
    public class Player : MonoBehaviour, IArchivable
    {
        #region Fields

        public float AbilityCharge;
        public float AbilityChargeThreshold = 50f;

        /// <summary>
        /// Backing value for Splints; Load sets it directly, so a load does not report to
        /// TrophyController.
        /// </summary>
        private float _splints;

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            if (Instance != null)
            {
                throw new Exception("Multiple instances of singleton Player.");
            }

            Instance = this;

            Party = new Party();
            Difficulty = new Difficulty();
            IncentifiedAds = new IncentifiedAds();
        }

        private void OnDestroy()
        {
            // Clearing the instance lets a later Player pass the Awake check.
            Instance = null;
        }

        #endregion

        #region Properties

        public static Player Instance
        {
            get; private set;
        }

        public int EncountersWon
        {
            get; set;
        }

        public float Splints
        {
            get
            {
                return _splints;
            }
            set
            {
                _splints = value;

                // Unity's bool conversion is false when there is no TrophyController or it was
                // destroyed, so the report is then skipped.
                if (TrophyController.Instance)
                {
                    TrophyController.Instance.SetValue("LootAmount", value);
                }
            }
        }

        public Difficulty Difficulty
        {
            get; private set;
        }

        public Party Party
        {
            get; private set;
        }

        public IncentifiedAds IncentifiedAds
        {
            get; private set;
        }

        public int StoryIndex
        {
            get; set;
        }

        public int Prestige
        {
            get; private set;
        }

        public string LastTime
        {
            get; set;
        }

        public int NotificationStatus
        {
            get;set;
        }

        public int TutorialIndex
        {
            get;set;
        }

        public bool VisitedFirstTown
        {
            get;set;
        }

        #endregion

        #region Functions

        public void NewGameUp()
        {
            // Encounters won and prestige must survive the reset, so they are copied before
            // ResetBase clears them.
            int playerEncountersWon = EncountersWon;
            int prestige = Prestige;

            // ResetBase already saves once; the save below then stores the restored values.
            ResetBase(false);

            Prestige = prestige;
            // Example: a prestige of 2 is copied, reset to 0 by ResetBase, restored to 2 and
            // raised to 3.
            Prestige += 1;

            EncountersWon = playerEncountersWon;
            Splints = 100;
            AbilityCharge = 0f;

            // Starts the new run with the tutorial marked as past its second fight.
            TutorialIndex = (int)TutorialProgression.Fight2Done;
            VisitedFirstTown = true;

            SaveData.Save();
        }

        public void ResetBase(bool fullReset = false)
        {
            EncountersWon = 0;
            Splints = 0f;
            Prestige = 0;
            StoryIndex = 0;
            VisitedFirstTown = false;
            TutorialIndex = 0;

            Difficulty.Reset();
            // The party goes back to level 0, not to ResetParty's default of 1.
            Party.ResetParty(0);

            Sword[] swords = SwordCollection.Instance.GetAllSwords();
            foreach (var sword in swords)
            {
                // A full reset calls ResetSword; otherwise each sword only has its level set to 0.
                if (fullReset)
                {
                    sword.ResetSword();
                }
                else
                {
                    sword.ApplyLevel(0);
                }
            }

            var healthItems = HealthCollection.Instance.GetAllItems();
            for (int i = 0; i < healthItems.Count; i++)
            {
                healthItems[i].CarryAmount = 0;
            }

            RecapController.HasShownRecap = false;
            MapDataController.Instance.Reset(true);
            SaveData.Save();
        }
        
        /// <summary>
        /// Resets sword levels and carried health items like ResetBase does, without touching
        /// player fields or saving.
        /// </summary>
        public void ResetScriptableObjects()
        {
            Sword[] swords = SwordCollection.Instance.GetAllSwords();
            foreach (var sword in swords)
            {
                sword.ApplyLevel(0);
            }

            var healthItems = HealthCollection.Instance.GetAllItems();
            for (int i = 0; i < healthItems.Count; i++)
            {
                healthItems[i].CarryAmount = 0;
            }
        }

        #endregion

        #region IArchivable members

        public void Load(Archive archive)
        {
            Debug.Log("[PLAYER] Load");
            this.EncountersWon = archive.LoadInt("encountersWon");
            this._splints = archive.LoadFloat("splints");
            this.NotificationStatus = archive.LoadInt("notificationStatus");

            this.StoryIndex = archive.LoadInt("StoryIndex");
            this.TutorialIndex = archive.LoadInt("TutorialIndex");
            // The flag is stored as 0 or 1, because Archive has no bool type.
            this.VisitedFirstTown = Convert.ToBoolean(archive.LoadInt("visitedfirsttown"));
            this.LastTime = archive.LoadStr("LastTime");
            this.Prestige = archive.LoadInt("Prestige");

            // Each nested load needs the key written by Save; a missing key throws from
            // Archive.Load.
            archive.Load("party", this.Party);
            archive.Load("difficulty", this.Difficulty);
            archive.Load("incentifiedads", this.IncentifiedAds);
            archive.Load("mapData", MapDataController.Instance);
            archive.Load("healthItems", HealthCollection.Instance);
            archive.Load("swordCollection", SwordCollection.Instance);
            archive.Load("TrophyController", TrophyController.Instance);
        }

        public void Save(Archive archive)
        {
            Debug.Log("[PLAYER] Save");
            archive.Save("encountersWon", this.EncountersWon);
            archive.Save("splints", this.Splints);

            archive.Save("StoryIndex", this.StoryIndex);
            archive.Save("visitedfirsttown", Convert.ToInt32(this.VisitedFirstTown));

            archive.Save("party", this.Party);
            archive.Save("difficulty", this.Difficulty);
            archive.Save("incentifiedads", this.IncentifiedAds);
            archive.Save("notificationStatus", this.NotificationStatus);
            archive.Save("Prestige", this.Prestige);

            archive.Save("mapData", MapDataController.Instance);
            archive.Save("healthItems", HealthCollection.Instance);
            archive.Save("swordCollection", SwordCollection.Instance);
            archive.Save("TrophyController", TrophyController.Instance);
            archive.Save("TutorialIndex", this.TutorialIndex);

            // LastTime is written as the time of saving rather than from the LastTime property,
            // and falls back to the device UTC time if the network call throws.
            try
            {
                DateTime time = NetworkTime.GetTime();
                archive.Save("LastTime", time.ToBinary().ToString());
            }
            catch (System.Exception)
            {
                archive.Save("LastTime", DateTime.UtcNow.ToBinary().ToString());
            }
        }

        #endregion
    }
}
