/*
 * Tries to join the clan identified by a tag and a token. Execute keeps the finished callback,
 * then checks two gates through ClanService in order: the feature must be unlocked, and the player
 * must not already be a member. Failing either gate shows an info popup whose OK ends the action.
 * Otherwise a confirm popup offers OK, which sends the join request, or Cancel. On success the
 * dialogs in front of MainDialog close with the Clan tab selected. On failure an error is shown
 * unless the exception is a NoInternetException or BackendException. Each button path ends by
 * invoking finishedCallback.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions
{
    public class JoinClanMenuAction : IMenuAction
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(JoinClanMenuAction));

        private readonly string tag;
        private readonly string token;

        /// <summary>
        /// Held between Execute and the popup button handlers, which all end by calling it. A
        /// second Execute before that point replaces it.
        /// </summary>
        private Action finishedCallback;

        public JoinClanMenuAction(string tag, string token)
        {
            this.tag = tag;
            this.token = token;
        }

        /// <inheritdoc />
        public void Execute(Action finishedCallback)
        {
            this.finishedCallback = finishedCallback;

            // do not allow joining a clan before the feature is unlocked
            if (!GlobalContext.GetService<ClanService>().IsClanFeatureUnlocked())
            {
                ShowNotUnlockedPopup();
                return;
            }

            // do not allow joining a clan if the player is already clan member
            if (GlobalContext.GetService<ClanService>().IsClanMember())
            {
                ShowAlreadyClanMemberPopup();
                return;
            }

            PopUpDialogContext context = new PopUpDialogContext
            {
                HeaderText = new LocalizedText("label_joinClan_popUpHeader"),
                MessageText = new LocalizedText("label_joinClan_popUpMessage")
            };
            // OK leads to the join request and Cancel just finishes. The popup itself is opened
            // through OpenDialogSignal.
            context.AddButton(DefaultPopUpButtonLabels.Ok, OnConfirmed);
            context.AddButton(DefaultPopUpButtonLabels.Cancel, OnCanceled);

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
        }

        private void ShowAlreadyClanMemberPopup()
        {
            PopUpDialogContext context = new PopUpDialogContext
            {
                HeaderText = new LocalizedText("label_alreadyInClan_popUpHeader"),
                MessageText = new LocalizedText("label_alreadyInClan_popUpMessage")
            };
            // The only button reuses OnCanceled, so dismissing ends the action without joining.
            context.AddButton(DefaultPopUpButtonLabels.Ok, OnCanceled);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
        }

        private void ShowNotUnlockedPopup()
        {
            PopUpDialogContext context = new PopUpDialogContext
            {
                HeaderText = new LocalizedText("label_clansNotUnlocked_popUpHeader"),
                MessageText = new LocalizedText("label_clansNotUnlocked_popUpMessage")
            };
            // This also reuses OnCanceled, so the action ends without any request being sent.
            context.AddButton(DefaultPopUpButtonLabels.Ok, OnCanceled);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
        }

        private void OnConfirmed()
        {
            LOGGER.LogInfo("Clan joining confirmed.");
            
            // JoinClan returns a promise. The tag and token given to the constructor are passed on
            // unchanged.
            GlobalContext.GetService<ClanService>().JoinHandler.JoinClan(tag, token).Then((Clan clan) =>
            {
                MainDialogContext mainDialogContext = new MainDialogContext {ActiveTab = EMainDialogTabs.Clan};
                // Closes every dialog in front of MainDialog and hands MainDialog a context that
                // selects the Clan tab.
                GlobalContext.GetService<DialogControllerService>().Controller.CloseDialogsInFront(typeof(MainDialog), false, mainDialogContext);
                finishedCallback.Invoke();
            }).Catch(ex =>
            {
                // Any exception other than NoInternetException or BackendException is reported
                // through ErrorService with ErrorCodes.Exception. The finished callback runs in
                // both cases.
                if (!(ex is NoInternetException || ex is BackendException))
                {
                    GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.Exception, ex);
                }
                finishedCallback.Invoke();
            });
        }
        
        private void OnCanceled()
        {
            LOGGER.LogInfo("Clan joining canceled.");
            finishedCallback.Invoke();
        }
    }
}
