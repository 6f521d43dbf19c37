/*
 * Unity asset, created from the editor's asset menu, that describes one spell category: unlock and
 * upgrade costs, card and UI sprites, card wave settings, values and a color. Fields are authored
 * in the Inspector and exposed through read-only getters. The entry visualizer is stored as an
 * asset path and loaded through the global AssetLoadingService whenever its property is read.
 * Categories sort by level, and the maximum spell level follows from the length of UpgradeCosts.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UtilityTester.CardDeckSystem.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
	[CreateAssetMenu(fileName = "SpellCategory_", menuName = "SuperSpellSaga/Spells/Spell Category")]
	public class SpellCategoryDefinition : ADefinition, ICard, IComparable<SpellCategoryDefinition>
    {
        [SerializeField]
        private ObscuredString categoryName;

        /// <summary>
        /// SpellUnlockCosts returns this same list instance, so edits made by callers change the
        /// loaded asset's data.
        /// </summary>
        [SerializeField] 
        private List<int> spellUnlockCosts = new List<int>();

		[SerializeField]
        private Sprite cardIcon;

        [SerializeField]
        private Sprite spellCardRaritySocket;

        [SerializeField] 
		private Sprite uiRaritySocket;

		[SerializeField]
		private Sprite uiIcon;

		/// <summary>
		/// Holds an asset path rather than an object reference, and EntryVisualizer resolves it on
		/// every read.
		/// </summary>
		[SerializeField]
		[AssetPath(typeof(SpellCategoryVisualizer), true)]
		private string entryVisualizerPrefab;

		/// <summary>
		/// Defaults to 1. CompareTo orders categories by this value.
		/// </summary>
		[SerializeField]
		private ObscuredInt level = 1;

        [SerializeField] 
        private ObscuredInt[] cardWaves;

        [SerializeField] 
        private ObscuredInt cardWavePickRandomness;

		[SerializeField]
		private ObscuredInt backupInventorySize = 0;

		[SerializeField]
		private ObscuredInt goldValue = 1;

		[SerializeField]
		private Color color;

		[SerializeField]
		private ObscuredFloat spellofferBunchSizeFactor = 0;

		[SerializeField]
		private ObscuredFloat unlockTokenValue = 1;

		[SerializeField] 
		public float[] ExpectedSpellUnlocks;

		[SerializeField]
		private ObscuredInt metaInfoBasePower = 1;

		[SerializeField]
		private ObscuredInt metaInfoSpellLength = 3;

		[SerializeField]
		private ObscuredInt deckCardCount = 0;

		/// <summary>
		/// Each entry is one upgrade step, so the number of entries sets the maximum spell level in
		/// GetMaxSpellLevel.
		/// </summary>
		public List<SpellUpgradeCost> UpgradeCosts;

		public ObscuredString CategoryName
        {
            get { return categoryName; }
        }

        public List<int> SpellUnlockCosts
        {
            get { return spellUnlockCosts; }
        }

		public Sprite CardIcon
        {
            get { return cardIcon; }
        }

        /// <summary>
        /// Each read calls LoadAsset with the stored path. A null or empty path returns null
        /// without using the service.
        /// </summary>
        public SpellCategoryVisualizer EntryVisualizer
        {
	        get
	        {
		        if (!string.IsNullOrEmpty(entryVisualizerPrefab))
		        {
			        var assetLoadingService = GlobalContext.GetService<AssetLoadingService>();
			        return assetLoadingService.LoadAsset<SpellCategoryVisualizer>(entryVisualizerPrefab);
		        }
		        return null;
	        }
        }

		public Sprite UiIcon
		{
			get { return uiIcon; }
		}

		public ObscuredInt Level
        {
            get { return level; }
        }

        public ObscuredInt MetaInfoBasePower
        {
            get { return metaInfoBasePower; }
        }

		public Color Color
        {
            get { return color; }
        }

		public ObscuredInt DeckCardCount
        {
            get { return deckCardCount; }
        }

		public ObscuredInt[] CardWaves
        {
            get { return cardWaves; }
		}

        public ObscuredInt CardWavePickRandomness
        {
            get { return cardWavePickRandomness; }
        }

        public ObscuredInt MetaInfoSpellLength
        {
            get { return metaInfoSpellLength; }
		}

		public Sprite SpellCardRaritySocket
		{
			get { return spellCardRaritySocket; }
		}

		public Sprite UiRaritySocket
        {
	        get { return uiRaritySocket; }
        }

		public ObscuredInt GoldValue
		{
			get { return goldValue; }
		}

		public ObscuredFloat SpellOfferBunchSizeFactor
		{
			get { return spellofferBunchSizeFactor; }
		}

		public ObscuredInt BackupInventorySize
		{
			get { return backupInventorySize; }
		}

		public ObscuredFloat UnlockTokenValue
		{
			get { return unlockTokenValue; }
		}

		/// <summary>
		/// Ascending order by level, so a level 1 category sorts before a level 3 one. Equal levels
		/// compare as 0, so this method leaves the order among same-level categories open.
		/// </summary>
		public int CompareTo(SpellCategoryDefinition other)
		{
			return level.CompareTo(other.Level);
		}

		/// <summary>
		/// One more than the number of upgrade steps. With 4 entries spells reach level 5, and an
		/// empty list leaves them at level 1.
		/// </summary>
		public int GetMaxSpellLevel()
		{
			return UpgradeCosts.Count + 1;
		}
	}
}
