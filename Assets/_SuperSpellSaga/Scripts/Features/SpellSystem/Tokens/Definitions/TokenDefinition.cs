/*
 * Describes one token type as a Unity asset: icon, description, mana type, lifetime, consumable
 * and board-clear flags, and meta tags. It also holds a path from which the match definition is
 * loaded on demand. The effect definitions in this namespace read ManaType to pair tokens with
 * mana entries. HasMeta checks the meta tags one at a time or as a list.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "Token_", menuName = "SuperSpellSaga/Tokens/Token")]
	public class TokenDefinition : ADefinition
	{
		[SerializeField] private ObscuredBool                          isConsumable;
		[SerializeField] private Sprite                                icon;
		[SerializeField] private TokenDescription                      description;
		/// <summary>
		/// Stores a path instead of a direct reference; the MatchDefinition property resolves it
		/// through the asset loading service.
		/// </summary>
		[SerializeField] [AssetPath(typeof(TokenMatchDefinition))] 
		                 private string                                matchDefinitionPath;
		[SerializeField] private ManaDefinition                        manaType;
		[SerializeField] private ETokenLifeTimes                       lifeTime;
		/// <summary>
		/// FormerlySerializedAs lets Unity load data saved under the field name metaInformation2
		/// into this field.
		/// </summary>
		[SerializeField] [FormerlySerializedAs("metaInformation2")]
		                 private List<EEffectMetaInformation>          metaInformation;
		[SerializeField] private ObscuredBool                          canBeClearedByBoard;

		public Sprite       Icon                { get { return icon; } }
		public TokenDescription Description    { get { return description; } }

		public ManaDefinition ManaType         { get { return manaType; } }

		public ETokenLifeTimes LifeTime        { get { return lifeTime; } }

		public ObscuredBool IsConsumable       { get { return isConsumable; } }

		/// <summary>
		/// Each read of this property asks AssetLoadingService to load the asset at
		/// matchDefinitionPath. This class keeps no cached copy.
		/// </summary>
		public TokenMatchDefinition      MatchDefinition { get { return GlobalContext.GetService<AssetLoadingService>().LoadAsset<TokenMatchDefinition>(matchDefinitionPath); } }

		public ObscuredBool CanBeClearedByBoard { get { return canBeClearedByBoard; } }
		
		/// <summary>
		/// Returns true only if every required tag is present. An empty list returns true, and a
		/// required tag listed twice is simply checked twice.
		/// </summary>
		public bool HasMeta(List<EEffectMetaInformation> requiredMetaInformation)
		{
			foreach (EEffectMetaInformation requiredMeta in requiredMetaInformation)
			{
				if (!metaInformation.Contains(requiredMeta))
				{
					return false;
				}
			}

			return true;
		}
		
		/// <summary>
		/// Single-tag form; same as calling the list overload with one element.
		/// </summary>
		public bool HasMeta(EEffectMetaInformation requiredMetaInformation)
		{
			return metaInformation.Contains(requiredMetaInformation);
		}

		/// <summary>
		/// Returns the stored list itself, not a copy, so a caller that casts it back to a List can
		/// change the token's tags.
		/// </summary>
		public IEnumerable<EEffectMetaInformation> GetMetaInformation()
		{
			return metaInformation;
		}
	}

	/// <summary>
	/// Plain serializable wrapper; Unity saves its details field inline within the owning
	/// TokenDefinition asset.
	/// </summary>
	[System.Serializable]
	public class TokenDescription
	{
		[SerializeField] private TokenDetailsDefinition details;
		public TokenDetailsDefinition Details => details;
	}
}
