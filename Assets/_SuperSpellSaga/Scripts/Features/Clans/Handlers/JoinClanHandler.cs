/*
 * Guards and sends a request to join a clan, then reports the outcome to the rest of the game.
 * JoinClan runs its checks in a fixed order and rejects with an exception at the first one that
 * fails, so nothing is sent unless all of them pass. The request's success continuation announces
 * the joined clan through a signal, and its failure continuation opens a pop-up or the general
 * error screen. The isJoining field is the only state shared between JoinClan and its two
 * continuations.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Handlers {
  /// <summary>
  /// Runs checks before joining and maps backend error codes to specific pop-ups.
  /// </summary>
  public class JoinClanHandler {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(JoinClanHandler));
    private readonly ClanService clanService;

    /// <summary>
    ///   Flag for join prevention to avoid sending multiple join messages at once
    /// </summary>
    private bool isJoining;

    public JoinClanHandler(ClanService clanService) {
      this.clanService = clanService;
    }

    public IPromise<Clan> JoinClan(string clanTag, string token = "", bool withIndicator = true) {
      // Checked first, so a second call while a join is pending is rejected without querying the
      // network service and leaves the flag owned by the first request.
      if (isJoining) {
        return Promise<Clan>.Rejected(new Exception("Already joining."));
      }

      // Every early return here and below happens before isJoining is set, so these rejections
      // leave the flag false.
      bool reachable = GlobalContext.GetService<NetworkService>().InternetReachable();
      if (!reachable) {
        return Promise<Clan>.Rejected(new NoInternetException());
      }

      // Only null and empty tags are rejected here; a tag of only spaces passes on to the request.
      if (string.IsNullOrEmpty(clanTag)) {
        return Promise<Clan>.Rejected(new Exception("Clan tag is invalid."));
      }

      if (!clanService.IsClanFeatureUnlocked()) {
        return Promise<Clan>.Rejected(new Exception("Clan feature not unlocked yet."));
      }

      if (clanService.IsClanMember()) {
        return Promise<Clan>.Rejected(new Exception("User is already a clan member."));
      }

      // Set only once all checks pass; both completion paths reset it, so a failed join never
      // blocks later attempts.
      isJoining = true;
      // Catch is chained after Then, so an exception thrown inside OnJoinedClan, such as from a
      // signal listener, also reaches OnJoiningFailed.
      return JoinClanRequest.SendRequest(clanTag, token, withIndicator).Then(OnJoinedClan).Catch(OnJoiningFailed);
    }

    private void OnJoinedClan(Clan clan) {
      // Cleared before the signal is dispatched, so code reacting to ClanJoinedSignal already sees
      // the handler as idle.
      isJoining = false;
      LOGGER.LogInfo("User joined clan: {0} - {1}", clan.Tag, clan.Name);
      GlobalContext.GetSignal<ClanJoinedSignal>().Dispatch(clan);
    }

    private void OnJoiningFailed(Exception ex) {
      isJoining = false;
      // A backend exception carrying an error code gets a specific pop-up, and unknown codes fall
      // back to the default header and text. Any other failure shows the generic error and is
      // logged.
      if (ex is BackendException backendException && backendException.HasBackendErrorCode()) {
        PopUpDialogContext popUp = new PopUpDialogContext();
        popUp.AddButton(DefaultPopUpButtonLabels.Ok);
        // For example, a ClanFull code selects the clanIsFull header and message keys, while an
        // unlisted code uses the header and description of ErrorCodes.Default.
        switch (backendException.BackendErrorCode) {
          case EBackendErrorCode.ClanFull:
            popUp.HeaderText = new LocalizedText("label_clanIsFull_popUpHeader");
            popUp.MessageText = new LocalizedText("label_clanIsFull_popUpMessage");
            break;
          case EBackendErrorCode.ClanClosed:
            popUp.HeaderText = new LocalizedText("label_clanIsClosed_popUpHeader");
            popUp.MessageText = new LocalizedText("label_clanIsClosed_popUpMessage");
            break;
          case EBackendErrorCode.NotExisting:
            popUp.HeaderText = new LocalizedText("label_clanNotExisting_popUpHeader");
            popUp.MessageText = new LocalizedText("label_clanNotExisting_popUpMessage");
            break;
          case EBackendErrorCode.InvalidToken:
            popUp.HeaderText = new LocalizedText("label_invalidToken_popUpHeader");
            popUp.MessageText = new LocalizedText("label_invalidToken_popUpMessage");
            break;
          case EBackendErrorCode.ScoreTooLow:
            popUp.HeaderText = new LocalizedText("label_notEnoughScoreForClan_popUpHeader");
            popUp.MessageText = new LocalizedText("label_notEnoughScoreForClan_popUpMessage");
            break;
          default:
            popUp.HeaderText = ErrorCodes.Default.Header;
            popUp.MessageText = ErrorCodes.Default.Description;
            break;
        }

        GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(popUp);
      }
      else {
        // Only this branch logs the exception; failures with a backend error code show their
        // pop-up without being logged.
        GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.Default, true);
        LOGGER.LogException("JoinClanHandler::OnJoiningFailed", ex);
      }
    }
  }
}
