/*
 * Editor hooks that queue open-dialog menu actions on MenuActionService. One queues a popup with
 * fixed text and the other queues the spell deck dialog for the active hero. The
 * WaitForClosedDialog toggle is copied onto each action. It decides whether the queued action
 * counts as finished only when that dialog type closes, or right after the dialog is requested.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions
{
    public class MenuActionTester : MonoBehaviour
    {
        public bool WaitForClosedDialog = true;

        [ExposeToEditor("Schedule popup")]
        private void SchedulePopUp()
        {
            PopUpDialogContext context = new PopUpDialogContext
            {
                HeaderText = new FixedLocalizedText("Scheduled popup!"),
                MessageText = new FixedLocalizedText("This is your scheduled popup!")
            };
            // The OK button is given no handler of its own.
            context.AddButton(DefaultPopUpButtonLabels.Ok, null);
            OpenDialogMenuAction menuAction = OpenDialogMenuAction.Create<PopupDialog>(context);
            menuAction.WaitForClosedDialog = WaitForClosedDialog;
            GlobalContext.GetService<MenuActionService>().ScheduleAction(menuAction);
        }

        [ExposeToEditor("Schedule SpellDeckDialog")]
        private void ScheduleSpellDeckDialog()
        {
            // This reads the active hero, its skin and its spell tree directly, so a loaded game
            // state with an active hero is required.
            Hero hero =  GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero;
            
            // The context is built from the hero's definition, current deck and active skin id at
            // the moment of scheduling, not when the dialog actually opens.
            SpellDeckDialogContext context = new SpellDeckDialogContext()
            {
                HeroDefinition = hero.Definition, 
                Deck = hero.SpellTree.GetCardDeck(), 
                SkinDefinitionId = hero.ActiveSkin.Id, 
            };
            
            OpenDialogMenuAction menuAction = OpenDialogMenuAction.Create<SpellDeckDialog>(context);
            menuAction.WaitForClosedDialog = WaitForClosedDialog;
            GlobalContext.GetService<MenuActionService>().ScheduleAction(menuAction);
        }
    }
}
