/*
 * Shows one entry of a ranked player list on the map: the player's hero model, shortened name,
 * score and rank. It appears and disappears through Animator triggers. SetHeroScore only stores
 * the data and Show reads it, so SetHeroScore must be called first. If no score is set, Show hides
 * the widget instead. OnSelected dispatches ShowPlayerProfileSignal with the stored player's tag
 * and the stats tab.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Widgets
{
    public class MapRankedHeroWidget : AWidget
    {
        /// <summary>
        /// Hashes computed once; Hide serves both as a trigger name and as a state name.
        /// </summary>
        private static class Triggers
        {
            public static int Show = Animator.StringToHash("Show");
            public static int Hide = Animator.StringToHash("Hide");
        }

        [SerializeField] private HeroAnchor heroAnchor;
        [SerializeField] private LocalizedTextComponent rankingText;
        [SerializeField] private LocalizedTextComponent scoreText;
        [SerializeField] private TMP_Text nameText;
        [SerializeField] private Animator animator;

        private PlayerScore score;
        private int rank;

        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(MapRankedHeroWidget));

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // The widget starts hidden without playing the hide transition.
            Hide(true);
        }

        public void OnSelected()
        {
            if(this.score != null)
            {
                GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(score.Tag, EPlayerProfileTabs.PlayerStats);
            }
        }

        public void SetHeroScore(PlayerScore score, int rank)
        {
            this.score = score;
            this.rank = rank;
        }

        public void Hide(bool instant)
        {
            // The name is cleared for both instant and animated hiding.
            this.nameText.SetLocalizedText(EmptyText.Instance);
            if (instant)
            {
                // Starts the Hide state on layer 0 at time 0 instead of firing the trigger, so no
                // transition plays.
                animator.Play(Triggers.Hide, 0, 0);
            }
            else
            {
                animator.SetTrigger(Triggers.Hide);
            }
        }

        public void Show()
        {
            if(this.score == null)
            {
                this.Hide(false);
                return;
            }

            // Removes any hero shown earlier before a new one is instantiated.
            heroAnchor.DestroyHero(false);

            string shortenedName = GetShortenedName(score.Name.Value);

            this.nameText.SetLocalizedText(new FixedLocalizedText(shortenedName));
            this.scoreText.SetText(new LocalizedNumber(score.Score.Value));
            this.rankingText.SetText(new LocalizedNumber(this.rank));

            // Unknown hero or skin ids are logged as an error and fall back to a random skin, so a
            // model is still shown.
            SkinDefinition skin = FindHeroSkin((int)score.HeroDefinitionId, (int)score.SkinDefinitionId);
            if(skin == null)
            {
                LOGGER.LogError("Failed to load RankedHeroWidget skin. PlayerTag='{0}', HeroID='{1}', SkinID='{2}'", score.Tag, score.HeroDefinitionId, score.SkinDefinitionId);
                skin = GetRandomSkin();
            }

            // Spawns a copy of the skin's prefab loaded by asset path. It disables animation and
            // effects and sets the Default sorting layer at order 0 before attaching it to the
            // anchor.
            MatchCharacter character = Instantiate(GlobalContext.GetService<AssetLoadingService>().LoadAsset<MatchCharacter>(skin.AssetPath));
            character.SetAnimated(false);
            character.SetSortingLayer("Default", 0);
            character.SetEffectsEnabled(false);
            this.heroAnchor.SetHero(character);
            animator.SetTrigger(Triggers.Show);
        }

        private static SkinDefinition FindHeroSkin(int heroId, int skinId)
        {
            CharacterDefinition charDef = GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(heroId);
            if (charDef == null)
            {
                return null;
            }

            return charDef.GetSkin(skinId);
        }

        private static SkinDefinition GetRandomSkin()
        {
            // Picks among non-NPC characters; the integer Random.Range excludes its upper bound,
            // so the index stays in range.
            var character = GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacters().ToList().FindAll(x => !x.IsNpc);
            return character[Random.Range(0, character.Count)].DefaultSkin;
        }

        private string GetShortenedName(string name)
        {
            // Names of up to 25 characters are kept. Longer ones become their first 22 characters
            // plus three dots, so a 30-character name is cut to 25 characters.
            if(name.Length <= 25)
            {
                return name;
            }

            return name.Substring(0, 22) + "...";
        }
    }
}
