/*
 * Maps a spellbook type, optionally together with a hero and a mana, to the path of a spellbook
 * animator prefab taken from a serialized entry list.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
	[CreateAssetMenu(fileName = "SpineSpellbookDatabase", menuName = "SuperSpellSaga/Database/SpineSpellbookDatabase")]
	public class SpineSpellbookDatabase : ScriptableObject
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpineSpellbookDatabase));

		[System.Serializable]
		private class Entry
		{
			public ESpellbookType Spellbook;
			public CharacterDefinition Hero;
			public ManaDefinition Mana;
			
			[AssetPath(typeof(Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Helpers.SpellbookAnimator))]
			public string Prefab;
		}
	
		[SerializeField] private System.Collections.Generic.List<Entry> entries;

		public string GetSpellbookPrefabPath(ESpellbookType type, CharacterDefinition hero = null, ManaDefinition mana = null)
		{
			// An exact match also needs an equal hero and mana, so null arguments match only
			// entries that leave those fields unset.
			var obj = entries.Find(inList => inList.Spellbook == type && inList.Hero == hero && inList.Mana == mana);
			if (obj != null)
			{
				return obj.Prefab;
			}

			// Falls back to the first entry of that type, whatever its hero or mana; if there is
			// none, a warning is logged and null is returned.
			obj = entries.Find(inList => inList.Spellbook == type);
			if (obj != null)
			{
				return obj.Prefab;
			}
			
			LOGGER.LogWarning("Spellbook not defined for: {0} - {1} - {2}", type, hero, mana);
			return null;
		}
	}
}
