/*
 * Checks a deck before showing it, then opens either a deck dialog or an error popup. Execute
 * looks up the hero definition for the deck's hero id in the game database and hands it, with the
 * cards, to ValidateData. If validation passes, Execute copies the hero definition, cards, skin id
 * and player name into a SpellDeckDialogContext and dispatches OpenDialogSignal for
 * SpellDeckDialog. If it fails, ShowError dispatches the same signal for a PopupDialog with
 * localized header and message texts and an OK button.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using JetBrains.Annotations;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UtilityTester.CardDeckSystem.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck
{
    /// <summary>
    /// Carries the data needed to show a deck: the cards, hero and skin definition ids, and an
    /// optional player name. The skin id is -1 when the caller leaves it out.
    /// </summary>
    public class SharedSpellDeck
    {
        public string PlayerName = null;
        public int HeroDefinitionId;
        public int SkinDefinitionId;
        public ISpellCardDeck Cards;

        public SharedSpellDeck([CanBeNull] string playerName, [NotNull] ISpellCardDeck cards, int heroDefinitionId, int skinDefinitionId = -1)
        {
            PlayerName = playerName;
            HeroDefinitionId = heroDefinitionId;
            SkinDefinitionId = skinDefinitionId;
            Cards = cards;
        }
    }
    
    public class ShowSpellDeckCommand : ICommand<SharedSpellDeck>
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ShowSpellDeckCommand));
        
        public void Execute(SharedSpellDeck deck)
        {
            // The result is not checked here; ValidateData rejects a null hero definition before
            // any dialog is built.
            CharacterDefinition heroDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(deck.HeroDefinitionId);
            
            if (ValidateData(heroDefinition, deck.Cards))
            {
                SpellDeckDialogContext context = new SpellDeckDialogContext();
                context.HeroDefinition = heroDefinition;
                context.Deck = deck.Cards;
                context.SkinDefinitionId = deck.SkinDefinitionId;
                context.PlayerName = deck.PlayerName;
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellDeckDialog>(context);
            }
            else
            {
                ShowError();
            }
        }

        private bool ValidateData(CharacterDefinition heroDefinition, ISpellCardDeck deck)
        {
            // Only a deck of exactly 9 cards passes, so a deck of 8 or 10 is rejected. This check
            // runs before the hero check, so a null deck is rejected even when the hero id is
            // valid.
            if (deck == null || deck.Count != 9)
            {
                LOGGER.LogInfo("Deck is null or deck has a wrong spell count.");
                return false;
            }

            if (heroDefinition == null)
            {
                LOGGER.LogInfo("Invalid hero id.");
                return false;
            }

            //Local player request, validate spell deck data to the hero data.
            var heroStorage = GlobalContext.GetModel<IGameState>().User.HeroStorage;
            // If the local user's hero storage has no hero for this definition, the spell-tree
            // loop is skipped and the deck passes on count and hero definition alone.
            Characters.Models.Hero hero = heroStorage.GetHero(heroDefinition.Id);

            if (hero != null)
            {
                foreach (ISpellCard card in deck)
                {
                    // A single card whose spell definition is missing from the hero's spell tree
                    // rejects the whole deck.
                    if (hero.SpellTree.GetSpell(card.SpellDefinition) == null)
                    {
                        LOGGER.LogInfo("Spell is not part of spell tree.");
                        return false;
                    }
                }
            }
            
            return true;
        }

        private void ShowError()
        {
            // Shows the same fixed header and message for every validation failure; the reason is
            // only written to the log.
            PopUpDialogContext dialogContext = new PopUpDialogContext();
            dialogContext.HeaderText = new LocalizedText("label_invalidSpelldeck_popUpHeader");
            dialogContext.MessageText = new LocalizedText("label_invalidSpelldeck_popUpDesc");
            dialogContext.AddButton(DefaultPopUpButtonLabels.Ok);
            
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(dialogContext);
        }
    }
}
