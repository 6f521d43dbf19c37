/*
 * Asks the backend for a random match in the given area and, once it arrives, dispatches a replay
 * signal with that match and a null second value. Any failure of the request instead opens a popup
 * saying no replay was found, offering only an OK button.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Replays.Signals;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Commands.api;
using Galbezo.Scripts.Logger;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.Commands {
  public class ShowRandomReplayCommand : ICommand<int> {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ShowRandomReplayCommand));

    public void Execute(int areaId) {
      LOGGER.LogInfo("Requesting match.");
      // The request completes asynchronously; Done takes the success handler first and the failure
      // handler second.
      GetRandomMatchBackendRequest.SendRequest(areaId, true).Done((MatchData match) => {
        GlobalContext.GetSignal<ShowReplaySignal>().Dispatch(match, null);
      }, OnRequestFailed);
    }

    /// <summary>
    /// Every failure, whatever its cause, ends in the same not-found popup; the exception is
    /// neither logged nor inspected.
    /// </summary>
    private void OnRequestFailed(Exception exception) {
      OnMatchNotFound();
    }

    private void OnMatchNotFound() {
      var popupContext = new PopUpDialogContext() {
        HeaderText = new LocalizedText("label_replayNotFound_popUpHeader"),
        MessageText = new LocalizedText("label_replayNotFound_popUpDesc"),
      };

      popupContext.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, null));

      GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(popupContext);
    }
  }
}
