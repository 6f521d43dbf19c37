/*
 * Fills a profile card from a player profile. It shows the name as fixed text and takes the active
 * character's name key from the character database. It also sets the character's level and places
 * a new, non-animated UI instance of the selected skin in the hero anchor.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
	using _SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
	using _SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
	using _SuperSpellSaga.Scripts.UISystem.View.impl;
	using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
	using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
	using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
	using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
	using GameUtilities.Communication.Registries.impl;
	using System;
	using TMPro;
	using UnityEngine;

	public class PlayerInformationWidget : AWidget
	{
		[SerializeField]
		private TextMeshProUGUI playerNameTxt;

		[SerializeField]
		private LocalizedTextComponent activeCharacterNameTxt;

		[SerializeField]
		private LocalizedTextComponent activeCharacterLevelTxt;

		[SerializeField]
		private HeroAnchor heroAnchor;

		public void SetPlayer(IPlayerProfile player)
		{
			this.playerNameTxt.SetLocalizedText(new FixedLocalizedText(player.PlayerName));

			// The character database is looked up by the integer value of the profile's character
			// id.
			int characterDefinitionTypeId = (int)player.CharacterDefinitionId;

			CharacterDefinition characterDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(characterDefinitionTypeId);
			this.activeCharacterNameTxt.SetKey(characterDefinition.Details.CharacterName);

			UISpineCharacter heroPrefab = characterDefinition.GetSkin(player.SkinId).LoadUiPrefab();
			// Each call instantiates a new copy of the skin prefab and hands it to the anchor.
			UISpineCharacter hero = UnityEngine.Object.Instantiate(heroPrefab);
			hero.SetAnimated(false);
			this.heroAnchor.SetHero(hero);

			// Keeps the key already set on the component and passes the character level as its
			// argument.
			this.activeCharacterLevelTxt.SetText(new LocalizedText(this.activeCharacterLevelTxt.Key, player.CharacterLevel));
		}
	}
}
