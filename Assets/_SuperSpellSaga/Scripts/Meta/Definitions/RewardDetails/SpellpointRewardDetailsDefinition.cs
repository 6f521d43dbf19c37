#pragma warning disable 0649 // null assignments in editor...
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions.RewardDetails
{
    [CreateAssetMenu(fileName = "SpellpointRewardDetail_", menuName = "SuperSpellSaga/Meta/Rewards/Details/Spell Points Details")]
    public class SpellpointRewardDetailsDefinition : Features.Common.Definitions.ADefinition
    {
        /// <summary>
        /// The arrays start with four elements, but the asset's serialized data decides the length
        /// that is actually loaded.
        /// </summary>
        [SerializeField]
        private ObscuredInt[] minCount = new ObscuredInt[4];

        [SerializeField]
        private ObscuredInt[] maxCount = new ObscuredInt[4];

        [SerializeField]
        private ObscuredInt[] bunchSize = new ObscuredInt[4];

        /// <summary>
        /// Unlike the other settings, this field is public, so code can change it directly as well
        /// as read it through ConversionAllowed.
        /// </summary>
        [SerializeField]
        public bool conversionAllowed;

        [SerializeField]
        private ObscuredFloat unlockFactor;

        [SerializeField]
        private ObscuredInt[] minInfo = new ObscuredInt[4];

        [SerializeField]
        private ObscuredInt[] maxInfo = new ObscuredInt[4];

        [SerializeField]
        private ObscuredInt minUnlocks = 0;

        [SerializeField]
        private ManaDefinition[] manaFilter;

        [SerializeField]
        private ObscuredBool ignoreInventoryWarning;

        public bool ConversionAllowed
        {
            get { return conversionAllowed; }
        } 

        /// <summary>
        /// The array properties return the stored arrays themselves, so writing an element changes
        /// the values this definition holds.
        /// </summary>
        public ObscuredInt[] MinCount
        {
            get { return minCount; }
        }

        public ObscuredInt[] MaxCount
        {
            get { return maxCount; }
        }

        public ObscuredInt[] BunchSize
        {
            get { return bunchSize; }
        }

        public ObscuredFloat UnlockFactor
        {
            get { return unlockFactor; }
            set { unlockFactor = value; }
        }

        public ObscuredInt[] MaxInfo
        {
            get { return maxInfo; }
        }

        public ObscuredInt[] MinInfo
        {
            get { return minInfo; }
        }

        public ObscuredInt MinUnlocks
        {
            get { return minUnlocks; }
            set { minUnlocks = value; }
        }

        public ManaDefinition[] ManaFilter
        {
            get { return manaFilter; }
        }

        public ObscuredBool IgnoreInventoryWarning
        {
            get { return ignoreInventoryWarning; }
        }
    }
}
