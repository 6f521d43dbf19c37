/*
 * Sets up the main menu scene. It supplies the configs the base game context installs, then waits
 * past the first frames and either restores a saved dialog stack from the runtime state or opens
 * the main dialog. Next it schedules popups on the menu action service for a last match that did
 * not end in victory and for processed refunds, reports the MainMenu game state, and then asks
 * that service to execute its actions. Both popup checks read and then clear a flag on the user in
 * the shared game state, so each popup is scheduled once each time its flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Config;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Configs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Configs;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.GameContexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Main;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MainMenu
{
    public class MainMenuContextComponent : SuperSpellSagaGameContext
    {
        /// <summary>
        /// Inspector-assigned config that GetConfigs yields as is, while the other configs there
        /// are created new on each enumeration.
        /// </summary>
        [SerializeField]
        private UiSystemConfig uiSystemConfig;
        [SerializeField]
        private DialogController dialogController;

        /// <summary>
        /// Inspector-assigned service that GetConfigs wraps in a MenuAudioConfig.
        /// </summary>
        [SerializeField]
        private MenuAudioService menuAudioService;

        /// <summary>
        /// As an iterator, this body runs only while the caller enumerates it, and each enumeration
        /// builds new MatchmakingConfig, MetaLoopConfig and MenuAudioConfig instances.
        /// </summary>
        protected override IEnumerable<IConfigEntry> GetConfigs()
        {
            //add configs required for initialization
            yield return new MatchmakingConfig();
            yield return uiSystemConfig;
            yield return new MetaLoopConfig();

            yield return new MenuAudioConfig(menuAudioService);
        }


        protected override void OnContextInstalled()
        {
            base.OnContextInstalled();
        }

        protected override void Start()
        {
            base.Start();

            // The coroutine runs on this component, so Unity stops it if the component's
            // GameObject is destroyed or deactivated before it finishes.
            StartCoroutine(DelayCall());
        }

        private IEnumerator DelayCall()
        {
            // Moves on to the next frame first, so the end-of-frame wait below falls in a frame
            // after the one Start ran in.
            yield return null;
            yield return new WaitForEndOfFrame(); //wait for one frame before calling dialog so that the alignment of all layouts are proper (DialogController has to be layouted)

            MenuRuntimeState menuRuntimeState;
            // Restores only when a menu runtime state exists and its snapshot holds data. With no
            // state or an empty snapshot the main dialog opens fresh, and Reset after recovery
            // clears the snapshot so it is not restored again.
            if (GlobalContext.GetModel<IRuntimeStateModel>().GetRuntimeStateIfAvailable(out menuRuntimeState) && menuRuntimeState.DialogSnapshot.HasSnapshot)
            {
                menuRuntimeState.DialogSnapshot.Recover(dialogController);
                menuRuntimeState.DialogSnapshot.Reset();
            }
            else
            {
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<MainDialog>();
            }

            // Both checks only schedule their popups here, before ExecuteActions is called on the
            // same service below.
            CheckMatchLeft();
            CheckRefunds();
            GlobalContext.GetSignal<UpdateGameStateSignal>().Dispatch(EGameStates.MainMenu);
            GlobalContext.GetService<MenuActionService>().ExecuteActions();
        }

        private void CheckMatchLeft()
        {

            User user = GlobalContext.GetModel<IGameState>().User;
            var matchState = user.LastMatchState;

            // Every state other than Victory leads to a popup. Left gets the left-match texts, and
            // any other value gets the login reward texts.
            if (matchState != LastMatchState.Victory)
            {
                PopUpDialogContext context = new PopUpDialogContext();

                if (matchState == LastMatchState.Left)
                {
                    context.HeaderText = new LocalizedText("label_left_match_header");
                    context.MessageText = new LocalizedText("label_left_match_description");
                }
                else
                {
                    context.HeaderText = new LocalizedText("label_match_login_reward_header");
                    context.MessageText = new LocalizedText("label_match_login_reward_description");
                }

                // A single Ok button; AllowBackButton also lets the back button dismiss the popup.
                context.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok));
                context.AllowBackButton = true;

                var popupAction = OpenDialogMenuAction.Create<PopupDialog>(context);
                popupAction.WaitForClosedDialog = true;

                GlobalContext.GetService<MenuActionService>().ScheduleAction(popupAction);


                user.LastMatchState = LastMatchState.Victory; //reset to avoid displaying multiple times
            }
        }

        private void CheckRefunds()
        {
            User user = GlobalContext.GetModel<IGameState>().User;

            if (user.ProcessedRefunds)
            {
                // The flag is cleared before the popup is built, so one set flag yields one
                // scheduled popup.
                user.ProcessedRefunds = false;

                PopUpDialogContext context = new PopUpDialogContext()
                {
                    HeaderText = new LocalizedText("label_processed_refunds_header"),
                    MessageText = new LocalizedText("label_processed_refunds_description"),

                    Buttons =
                {
                    new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok)
                },

                    AllowBackButton = true,
                };

                var popupAction = OpenDialogMenuAction.Create<PopupDialog>(context);
                popupAction.WaitForClosedDialog = true;

                GlobalContext.GetService<MenuActionService>().ScheduleAction(popupAction);
            }
        }
    }
}
