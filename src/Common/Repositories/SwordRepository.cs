/*
 * Holds swords from sword content and builds two cached random picks from them: up to five shop
 * swords and up to four ad swords. Loading content rebuilds the sword list, dropping entries
 * without an image, and clears both picks so the next request regenerates them. Picks are seeded
 * by the UTC day of the year, so regenerating on one day over the same swords gives the same
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.User;
using GalnoRex.Content;
using UnityEngine;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// Repository that parses and holds information about swords
    /// </summary>
    public sealed class SwordRepository : BaseRepository<SwordVO>
    {
        private readonly List<Sword> _swords = new List<Sword>();
        private readonly List<Sword> _shopSwords = new List<Sword>(5);
        private readonly List<Sword> _adSwords = new List<Sword>(4);

        private readonly PlayerController _playerController;

        [Inject]
        public SwordRepository(ContentManager contentManager, ContentUsageTracker contentUsage,
            PlayerController playerController) : base(ContentType.sword, contentManager, contentUsage)
        {
            _playerController = playerController;
        }

        public IEnumerable<Sword> GetAllSwords()
        {
            return _swords;
        }

        public List<Sword> GetShoppableSwords()
        {
            if (_shopSwords.Count < 5)
            {
                // Eligible swords are sold in the shop and are either common or already unlocked
                // by the player. Once five are held, later unlocks leave the pick unchanged until
                // content reloads; with fewer than five eligible, the pick is rebuilt on every
                // call.
                GenerateRandomSwordList(_shopSwords, 5,
                    sword => sword.Shop && (sword.Common || _playerController.IsItemUnlocked(sword)));
            }


            return _shopSwords;
        }

        public IEnumerable<Sword> GetFilteredSwords(string contains)
        {
            // Case-insensitive substring match; an empty string matches every sword.
            return _swords.Where(s => s.Name.IndexOf(contains, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public Sword GetSwordById(uint id)
        {
            return _swords.FirstOrDefault(s => s.Id == id);
        }

        public Sword GetSwordBySlug(string slug)
        {
            return _swords.FirstOrDefault(s => s.Slug == slug);
        }

        public IEnumerable<Sword> GetActiveSponsorshipSwords() =>
            _swords.Where(s => s.IsSponsorShipActive);

        public IEnumerable<Sword> GetAdSwords()
        {
            if (_adSwords.Count < 4)
            {
                GenerateRandomSwordList(_adSwords, 4, (sword) => sword.IsAd);
            }


            return _adSwords;
        }

        protected override void OnAddContentData(IEnumerable<SwordVO> content)
        {
            _swords.Clear();

            foreach (var vo in content)
            {
                if (string.IsNullOrEmpty(vo.image))
                {
                    continue;
                }

                _swords.Add(new Sword(vo));
            }

            _swords.TrimExcess();

            // The shop and ad selections are picked again from the new swords on their next call.
            _shopSwords.Clear();
            _adSwords.Clear();
        }


        private void GenerateRandomSwordList(List<Sword> list, int maxValue, Func<Sword, bool> predicate)
        {
            list.Clear();

            var swords = _swords.Where(predicate).ToArray();
            var length = swords.Length;


            // With no more eligible swords than slots, all of them are taken in content order and
            // no randomness is used; for example three eligible swords and five slots gives all
            // three.
            if (length <= maxValue)
            {
                for (int i = 0; i < length; i++)
                {
                    list.Add(swords[i]);
                }

                return;
            }

            var rand = new System.Random(DateTime.UtcNow.DayOfYear);
            for (int i = 0; i < maxValue; i++)
            {
                var sword = swords[rand.Next(length)];
                // Redraws until an unpicked sword comes up; this ends because there are more
                // eligible swords than slots.
                while (list.Contains(sword))
                {
                    sword = swords[rand.Next(length)];
                }

                list.Add(sword);
            }
        }
    }
}
