/*
 * Describes one currency as an editor-created asset, exposed read-only. It holds the display name
 * and description, the backend id, icons, materials, colour and audio. It also holds the
 * localization keys for the not-enough-funds message and the reward type. The currency service
 * matches assets on the reward type and the backend id. Bunch-size icons are kept as asset paths
 * and loaded only on request.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions
{
    [CreateAssetMenu(
        fileName = "Currency_New",
        menuName = "SuperSpellSaga/Meta/Currency"
    )]
    public class CurrencyDefinition : ADefinition
    {
        [SerializeField] private string currencyName;
        [SerializeField] private string description;
        [SerializeField] private string backendId;
        
        [SerializeField] private Sprite icon;
        [SerializeField] private Sprite smallIcon;
        [SerializeField] private ERewardType rewardType;
        [SerializeField] private Material particleMaterial;
        [SerializeField] private Material textMaterial;

        [SerializeField] private string notEnoughHeaderKey;
        [SerializeField] private string notEnoughDescriptionKey;

        [SerializeField] private Color color;

        /// <summary>
        /// Stored as sprite asset paths rather than references, so the sprites load only when
        /// GetBunchSizeIcon asks for one.
        /// </summary>
        [SerializeField]
        [AssetPath(typeof(Sprite), false)]
        private string[] bunchSizeIcons;

        [SerializeField] private AAudioProvider audioProvider;

        public string CurrencyName => currencyName;
        public string Description => description;

        public string BackendId => backendId;
        public Sprite Icon => icon;
        public Sprite SmallIcon => smallIcon;
        public ERewardType RewardType => rewardType;
        public Material ParticleMaterial => particleMaterial;
        public Material TextMaterial => textMaterial;

        public string NotEnoughHeaderKey => notEnoughHeaderKey;
        public string NotEnoughDescriptionKey => notEnoughDescriptionKey;
        
        public Color Color => color;

        public AAudioProvider AudioProvider => audioProvider;

        public string[] BunchSizeIcons => bunchSizeIcons;
        
        /// <summary>
        /// Clamps out-of-range indices instead of failing. With 4 paths, index 7 loads the last one
        /// and -2 loads the first. An empty array returns null, and each call loads through the
        /// asset loading service.
        /// </summary>
        public Sprite GetBunchSizeIcon(int index)
        {
            if (bunchSizeIcons.Length == 0)
            {
                return null;
            }

            index = Mathf.Clamp(index, 0, bunchSizeIcons.Length - 1);
            
            return GlobalContext.GetService<AssetLoadingService>().LoadAsset<Sprite>(bunchSizeIcons[index]);
        }
    }
}
