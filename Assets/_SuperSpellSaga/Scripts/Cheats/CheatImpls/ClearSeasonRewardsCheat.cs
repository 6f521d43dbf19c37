/*
 * Asks through a two-button popup whether to clear all season rewards or only those that can no
 * longer be collected, then sends the "clearSeasonRewards" cheat with that choice as a flag. Like
 * BackendCheat, it registers a user update before sending, applies the returned user and shows a
 * toast on success. Failures are logged and shown as a toast. Nothing is sent until a button is
 * pressed.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using RSG;
using System;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class ClearSeasonRewardsCheat : ICheat
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ClearSeasonRewardsCheat));
        
        public string Name { get => "Clear Season Rewards"; }

        public void Execute()
        {
            var popupContext = new PopUpDialogContext
            {
                HeaderText = new FixedLocalizedText("Clear Season Rewards"),
                MessageText = new FixedLocalizedText(
                    "Do you want to clear all season rewards or only those which can no longer be collected?"),
                AllowBackButton = true
            };

            // "All" sends true and "Only Outdated" sends false. The same flag also picks the text
            // of the success toast.
            popupContext.AddButton(new FixedLocalizedText("All"), () => SendClearRequest(true));
            popupContext.AddButton(new FixedLocalizedText("Only Outdated"), () => SendClearRequest(false));
            
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(popupContext);
        }

        private void SendClearRequest(bool clearAll)
        {
            // Taken before the request so that the user returned on success can be applied through
            // this handle in HandleBackendUser.
            var userUpdateHandle = BackendResponseHandler.RegisterUserUpdate();
            
            // The flag goes as its value's text ("True" or "False"), as every cheat parameter does.
            var param = new BackendGenericValue<bool>
            {
                value = clearAll
            };
            // Only the bare bool in param.value goes out, as the single cheat parameter.
            CheatBackendRequest.SendRequest<BackendUser>("clearSeasonRewards", param.value).Then(user =>
            {
                BackendResponseHandler.HandleBackendUser(userUpdateHandle, user);
                var voToast = new ToastVO(new FixedLocalizedText(clearAll ? "All" : "Outdated events cleared!"));
                GlobalContext.GetSignal<ShowToastSignal>().Dispatch(voToast);
            }).Catch(OnRequestFailed);
        }

        /// <summary>
        /// Mirrors BackendCheat.OnRequestFailed: it logs the message and stack trace, then shows a
        /// "Cheat Failed" toast.
        /// </summary>
        private void OnRequestFailed(Exception ex)
        {
            LOGGER.LogError("{0}\n{1}", ex.Message, ex.StackTrace);

            GlobalContext.GetSignal<ShowToastSignal>()
                .Dispatch(new ToastVO(new FixedLocalizedText("Cheat Failed")));
        }
    }
}
