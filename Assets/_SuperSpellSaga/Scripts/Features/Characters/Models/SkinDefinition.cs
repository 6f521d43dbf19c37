/*
 * Asset defining one character skin: display text, creator, rarity, purchase and bot flags,
 * fragment economy values, a stage-point minimum, a weight, unlock conditions and two prefab
 * paths. HeroSkin reads RequiredFragments, PricePerFragment and UnlockConditions to work out
 * missing fragments, credit cost and visibility. Several economy values have public setters, so
 * runtime code can change them on the asset itself.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Serialization;
using Assets.GameToolBox.UnityUtilities.Conditions;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Models
{
    [CreateAssetMenu(fileName = "Skin_CharacterName_SkinName", menuName = "SuperSpellSaga/Characters/Skin - Definition")]
    public class SkinDefinition : ADefinition
    {
        [SerializeField] private string skinName;
        [SerializeField] private string skinDescription;
        [SerializeField] private SkinCreatorDefinition creator;
        [SerializeField] private RarityDefinition rarity;
        [SerializeField] private bool isPurchaseable;
        [SerializeField] private bool isUsedByBots = true;
        [SerializeField] private int requiredFragments;
        /// <summary>
        /// Keeps values saved under the earlier field name; HeroSkin multiplies this by a fragment
        /// count to get a credit cost.
        /// </summary>
        [FormerlySerializedAs("runesPerFragment")]
        [SerializeField] private int pricePerFragment;
        [SerializeField] private int minStagePoints;

        [SerializeField] private int weight;

        /// <summary>
        /// HeroSkin casts each entry to ICondition and ORs them; an empty list makes the skin
        /// always visible.
        /// </summary>
        [SerializeField] private List<ConditionDefinition> unlockConditions;

        public string SkinName => skinName;

        public string SkinDescription => skinDescription;

        public SkinCreatorDefinition Creator => creator;

        public RarityDefinition Rarity => rarity;

        public bool IsPurchaseable => isPurchaseable;

        /// <summary>
        /// Path to the in-match prefab, stored as a string and not loaded in this class.
        /// </summary>
        [AssetPath(typeof(MatchCharacter), false)]
        [SerializeField] private string assetPath;

        [AssetPath(typeof(UISpineCharacter), false)]
        [SerializeField] private string uiAssetPath;

        /// <summary>
        /// Public setters let runtime code change fragment and price values on the asset itself.
        /// </summary>
        public int RequiredFragments { get { return requiredFragments; } set { requiredFragments = value; } }

        public int PricePerFragment { get { return pricePerFragment; } set { pricePerFragment = value; } }

        public List<ConditionDefinition> UnlockConditions => this.unlockConditions;

        public string AssetPath => this.assetPath;

        public string UiAssetPath => this.uiAssetPath;

        public int Weight { get { return weight; } set { weight = value; } }

        public int MinStagePoints { get { return minStagePoints; } set { minStagePoints = value; } }

        public bool IsUsedByBots => isUsedByBots;

    /// <summary>
    /// Loads the UI prefab through the global AssetLoadingService on every call, so the service
    /// must already be registered.
    /// </summary>
    public UISpineCharacter LoadUiPrefab()
        {
            var assetLoader = GlobalContext.GetService<AssetLoadingService>();
            return assetLoader.LoadAsset<UISpineCharacter>(uiAssetPath);
        }
    }
}
