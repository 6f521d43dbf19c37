/*
 * Handles a replay link by checking its version, fetching the match from the backend, and then
 * either dispatching a signal to show the replay or opening a localized popup. A version mismatch
 * or a match without a playable replay opens the not-supported popup, and a failed request opens
 * the not-found popup. Both popups share one Ok handler that dispatches the replay-loading-failed
 * signal, so listeners hear of every failure path once the user presses Ok.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Replays.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.Commands {
  public class LoadAndShowReplayCommand : ICommand<ReplayLink> {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LoadAndShowReplayCommand));

    public void Execute(ReplayLink replayLink) {
      // The versions must match exactly, so a link from any other replay version is rejected
      // before any network request is sent.
      if (GameVersion.ReplayVersion != replayLink.Version) {
        OnMatchNotSupported();
        return;
      }

      LOGGER.LogInfo("Requesting match.");
      // The promise handles success and failure asynchronously, and Catch sends any rejection to
      // the not-found popup, not the not-supported one.
      GetMatchBackendRequest.SendRequest(replayLink.MatchId, true).Then((MatchData match) => {
        if (match.HasPlayableReplay()) {
          GlobalContext.GetSignal<ShowReplaySignal>().Dispatch(match, replayLink.UserTag);
        } else {
          OnMatchNotSupported();
        }
      }).Catch(OnRequestFailed);
    }

    /// <summary>
    /// The exception's details are discarded, so every request failure is shown to the user as a
    /// missing match.
    /// </summary>
    private void OnRequestFailed(Exception exception) {
      OnMatchNotFound();
    }

    private void OnMatchNotSupported() {
      PopUpDialogContext context = new PopUpDialogContext {
        HeaderText = new LocalizedText("label_replayNotSupported_popUpHeader"),
        MessageText = new LocalizedText("label_replayNotSupported_popUpDesc")
      };
      context.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, OnPopUpClosed));
      GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
    }

    private void OnMatchNotFound() {
      PopUpDialogContext context = new PopUpDialogContext {
        HeaderText = new LocalizedText("label_replayNotFound_popUpHeader"),
        MessageText = new LocalizedText("label_replayNotFound_popUpDesc")
      };
      context.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, OnPopUpClosed));
      GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
    }

    private void OnPopUpClosed() {
      GlobalContext.GetSignal<ReplayLoadingFailedSignal>().Dispatch();
    }
  }
}
