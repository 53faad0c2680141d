using SVGImporter;
using UnityEngine;

namespace SyradexSword
{
    /// <summary>
    /// Sword definition asset. The level and the new-sword mark are the player's state and the only
    /// values written to the save; the texts are looked up by the tag.
    /// </summary>
    [CreateAssetMenu]
    public class Sword : ScriptableObject, IArchivable
    {
        #region Fields

        [SerializeField]
        private string _tag;

        [SerializeField]
        private string _slug;

        [SerializeField]
        private Element.Type _elementType;

        [SerializeField]
        private SVGAsset _uiGraphic;

        [SerializeField]
        private SVGAsset _activeIcon;

        [SerializeField]
        private string _swordVoiceName;

        [SerializeField]
        private float _baseAttack;

        [SerializeField]
        private float _attackPerLevel;

        /// <summary>
        /// Splints the first upgrade costs; each level adds _levelSplintsPerLevel.
        /// </summary>
        [SerializeField]
        private float _baseLevelSplints;

        [SerializeField]
        private float _levelSplintsPerLevel;

        [SerializeField]
        private float _abilityChargeIncrease;

        /// <summary>
        /// Heavier swords add more cooldown after each hit.
        /// </summary>
        [SerializeField]
        private float _weight;

        /// <summary>
        /// Relative chance among the swords an encounter can drop.
        /// </summary>
        [SerializeField]
        private float _dropWeight;

        #endregion

        #region Properties

        public string Tag
        {
            get { return _tag; }
        }

        public string Slug
        {
            get { return _slug; }
        }

        public string Name
        {
            get { return Localizer.Localize("[" + _tag + "_name]"); }
        }

        public string Description
        {
            get { return Localizer.Localize("[" + _tag + "_description]"); }
        }

        public string LockedDescription
        {
            get { return Localizer.Localize("[" + _tag + "_locked]"); }
        }

        public string ActiveName
        {
            get { return Localizer.Localize("[" + _tag + "_active_name]"); }
        }

        public string ActiveDescription
        {
            get { return Localizer.Localize("[" + _tag + "_active_description]"); }
        }

        public Element.Type ElementType
        {
            get { return _elementType; }
        }

        public SVGAsset UiGraphic
        {
            get { return _uiGraphic; }
        }

        public SVGAsset ActiveIcon
        {
            get { return _activeIcon; }
        }

        public string SwordVoiceName
        {
            get { return _swordVoiceName; }
        }

        public float AbilityChargeIncrease
        {
            get { return _abilityChargeIncrease; }
        }

        public float Weight
        {
            get { return _weight; }
        }

        public float DropWeight
        {
            get { return _dropWeight; }
        }

        /// <summary>
        /// 0 until the sword is first levelled; not serialized by Unity.
        /// </summary>
        public int Level
        {
            get; private set;
        }

        public bool IsNewSword
        {
            get; set;
        }

        public float Attack
        {
            get { return GetAttackValue(Level); }
        }

        /// <summary>
        /// Splints the next upgrade costs.
        /// </summary>
        public float LevelSplints
        {
            get { return _baseLevelSplints + _levelSplintsPerLevel * Level; }
        }

        #endregion

        #region Functions

        public float GetUpgradedAttackValue()
        {
            return GetAttackValue(Level + 1);
        }

        public void ApplyLevel(int level)
        {
            Level = level;
        }

        /// <summary>
        /// An upgrade is bought with the splints it costs; without enough, nothing changes.
        /// </summary>
        public void LevelUp()
        {
            if (Player.Instance.Splints < LevelSplints)
            {
                return;
            }

            Player.Instance.Splints -= LevelSplints;
            ApplyLevel(Level + 1);
        }

        /// <summary>
        /// Back to the state of a sword never owned.
        /// </summary>
        public void ResetSword()
        {
            ApplyLevel(0);
            IsNewSword = false;
        }

        private float GetAttackValue(int level)
        {
            return _baseAttack + _attackPerLevel * level;
        }

        #endregion

        #region IArchivable members

        public void Load(Archive archive)
        {
            ApplyLevel(archive.LoadInt("level"));
            IsNewSword = archive.LoadInt("isNew") == 1;
        }

        public void Save(Archive archive)
        {
            archive.Save("level", Level);
            archive.Save("isNew", IsNewSword ? 1 : 0);
        }

        #endregion
    }
}
