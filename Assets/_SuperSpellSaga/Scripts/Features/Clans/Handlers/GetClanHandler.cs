/*
 * Loads a clan by tag from the server and merges concurrent requests for the same tag into one
 * shared promise. The entry for a tag is removed once its request resolves or fails, so the next
 * call starts a new request. Failures are logged and, if requested, shown as either a "clan does
 * not exist" popup or the default error.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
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
  public class GetClanHandler {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GetClanHandler));

    private readonly ClanService clanService;
    /// <summary>
    /// Holds the in-flight promise for each clan tag. Entries exist only while a request is
    /// pending.
    /// </summary>
    private readonly Dictionary<string, IPromise<Clan>> runningPromises;

    public GetClanHandler(ClanService clanService) {
      this.clanService = clanService;
      runningPromises = new Dictionary<string, IPromise<Clan>>();
    }

    public IPromise<Clan> GetClan(string clanTag, int memberVersion = -1, bool withIndicator = true, bool showNoInternetPopup = true,
      bool showError = true) {
      // A repeated call while a request is pending gets the existing promise. Its own
      // memberVersion, withIndicator and error-display arguments are then ignored, because they
      // are not used for the shared request.
      if (runningPromises.TryGetValue(clanTag, out IPromise<Clan> existingPromise)) {
        return existingPromise;
      }

      bool reachable = GlobalContext.GetService<NetworkService>().InternetReachable(showNoInternetPopup);
      // An offline rejection is not stored, so the next call checks reachability again.
      if (!reachable) {
        return Promise<Clan>.Rejected(new NoInternetException());
      }

      // The request is told whether this is the player's own clan.
      bool isPlayerClan = clanService.IsPlayerClan(clanTag);
      IPromise<Clan> promise = GetClanRequest.SendRequest(clanTag, isPlayerClan, memberVersion, withIndicator)
        .Then(OnClanReceived).Catch(ex => OnFailed(showError, clanTag, ex));
      runningPromises.Add(clanTag, promise);
      return promise;
    }

    private void OnClanReceived(Clan clan) {
      // Removes by the tag of the returned clan rather than by the tag that was requested.
      runningPromises.Remove(clan.Tag);
    }

    /// <summary>
    /// Removes the pending entry before anything else, so a failed tag can be requested again
    /// straight away.
    /// </summary>
    private void OnFailed(bool showError, string tag, Exception ex) {
      runningPromises.Remove(tag);
      LOGGER.LogException("GetClanHandler::OnFailed", ex);
      if (showError) {
        // Only a backend error carrying the NotExisting code gets the dedicated popup. Any other
        // failure, including errors without a backend code, shows the default error.
        if (ex is BackendException backendException && backendException.HasBackendErrorCode() &&
            backendException.BackendErrorCode == EBackendErrorCode.NotExisting) {
          PopUpDialogContext context = new PopUpDialogContext();
          context.AddButton(DefaultPopUpButtonLabels.Ok);
          context.HeaderText = new LocalizedText("label_clanNotExisting_popUpHeader");
          context.MessageText = new LocalizedText("label_clanNotExisting_popUpMessage");
          GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
        }
        else {
          GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.Default);
        }     
      }
    }
  }
}
