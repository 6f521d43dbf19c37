/*
 * Changes the player's name through the backend and, when asked to, reports failures in a popup.
 * Execute can check the name locally before sending the request. On success, OnNameUpdated writes
 * the returned name into the user and dispatches the rename, save and user-updated signals. With
 * validate false, the local check is skipped and every failure stays silent.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SetPlayerName;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands
{
    public class SetPlayerNameCommand : ICommand<string, bool>
    {
        public void Execute(string newPlayerName, bool validate)
        {
            // A name that fails the local check never reaches the backend. The popup opens without
            // an exception, so it shows the generic invalid-name message.
            if (validate && !PlayerNameHelper.IsPlayerNameValid(newPlayerName))
            {
                OnSetUserNameFailed();
                return;
            }

            SetUserNameBackendRequest.SendRequest(newPlayerName, validate, (ex) =>
            {
                if (validate) OnSetUserNameFailed(ex);
            }).Done(OnNameUpdated, ex =>
             {
                 if (validate) OnSetUserNameFailed(ex);
             });
        }

        /// <summary>
        /// The stored name is the one the backend returns, not the one requested. The old name is
        /// captured first so PlayerNameUpdatedSignal receives both names.
        /// </summary>
        private void OnNameUpdated(string nameResponse)
        {
            User player = GlobalContext.GetModel<IGameState>().User;
            string oldName = player.PlayerName;
            player.PlayerName = nameResponse;

            GlobalContext.GetSignal<PlayerNameUpdatedSignal>().Dispatch(oldName, nameResponse);
            GlobalContext.GetSignal<SaveLocalPlayerDataSignal>().Dispatch();
            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(player);
        }

        /// <summary>
        /// The message depends on the error: a BackendException with code InvalidCharacters or
        /// NoTokensLeft gets its own text. Any other code, a non-backend exception or a null error
        /// gets the generic invalid-name text.
        /// </summary>
        private void OnSetUserNameFailed(Exception error = null)
        {
            PopUpDialogContext context = new PopUpDialogContext();
            context.HeaderText = new LocalizedText("label_invalidPlayerName");
            context.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok));

            var error400 = error as BackendException;
            if (error400 != null && error400.HasBackendErrorCode())
            {
                if (error400.BackendErrorCode == EBackendErrorCode.InvalidCharacters)
                {
                    context.MessageText = new LocalizedText("label_invalidPlayerName_INVALID_CHARS");
                }
                else if (error400.BackendErrorCode == EBackendErrorCode.NoTokensLeft)
                {
                    context.MessageText = new LocalizedText("label_noRenamingToken_popUpMessage");
                }
                else
                {
                    context.MessageText = new LocalizedText("label_invalidPlayerName");
                }
            }
            else
            {
                context.MessageText = new LocalizedText("label_invalidPlayerName");
            }


            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
        }

    }
}
