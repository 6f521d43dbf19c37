/*
 * Fills one side of the match intro from a player profile: name, level, clan name, a star rank
 * derived from Elo, the hero's UI character and the clan icon. Lookups go through the game
 * database model in the global context. A fresh hero prefab instance is created on each call.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro
{
    public class MatchIntroPlayerView : MonoBehaviour
    {
        [SerializeField]
        private LocalizedTextComponent nameTxt;
        [SerializeField]
        private LocalizedTextComponent levelTxt;
        [SerializeField]
        private LocalizedTextComponent guildTxt;
        [SerializeField]
        private HeroRankWidget starsWidget;
        [SerializeField]
        private HeroAnchor heroAnchor;
        [SerializeField]
        private ClanIconWidget clanIconWidget;

        public void SetPlayer(IPlayerProfile player)
        {
            GameDatabase gameDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database;
            nameTxt.SetText(new FixedLocalizedText(player.PlayerName));
            levelTxt.SetText(new LocalizedText("label_heroLevel_matchIntro", player.CharacterLevel));
            guildTxt.SetText(GetGuildText(player));

            // The match category for the player's Elo supplies a Ranking value, which is cast to
            // int and used as the star count.
            int stars = (int)gameDatabase.MatchCategoryDatabase.GetMatchCategory(player.Elo).Ranking;
            starsWidget.SetRankingValue(stars);

            // The character definition id and skin id pick a skin; its UI prefab is loaded,
            // instantiated and handed to the anchor.
            UISpineCharacter hero =
               UnityEngine.Object.Instantiate(
                   gameDatabase.CharacterDatabase.GetCharacter(player.CharacterDefinitionId).GetSkin((int)player.SkinId).LoadUiPrefab());
            heroAnchor.SetHero(hero);

            // The icon is cleared when there is no clan, so a later call does not keep an earlier
            // player's icon.
            if (player.ClanInfo.HasClan)
            {
                clanIconWidget.SetIcon(player.ClanInfo.Icon);
            }
            else
            {
                clanIconWidget.ClearIcon();
            }
        }

        /// <summary>
        /// Picks the guild label: the clan name if there is one, a no-guild label for human
        /// players, and empty text otherwise, so non-human profiles without a clan show nothing.
        /// </summary>
        private ILocalizedText GetGuildText(IPlayerProfile player)
        {
            if (player.ClanInfo.HasClan)
            {
                return new FixedLocalizedText(player.ClanInfo.Name);
            }

            if (player.PlayerType == EPlayerTypes.Human)
            {
                return new LocalizedText("label_noGuild_matchIntro");
            }

            return EmptyText.Instance;
        }
    }
}
