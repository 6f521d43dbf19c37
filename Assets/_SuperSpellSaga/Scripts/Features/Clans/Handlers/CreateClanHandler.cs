/*
 * Creates a new clan for the local player after local checks that the clan feature is unlocked,
 * the player is in no clan, the name passes the player-name rules, and the player holds enough
 * soft currency. A flag blocks a second creation while a request is pending. On success it
 * announces both a created and a joined clan, and on failure it logs the error.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SetPlayerName;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Handlers {
  public class CreateClanHandler {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(CreateClanHandler));
    private readonly ClanService clanService;

    /// <summary>
    /// True from the moment the create request is sent until it succeeds or fails. While it is
    /// true, further CreateClan calls are rejected.
    /// </summary>
    private bool isCreating;

    public CreateClanHandler(ClanService clanService) {
      this.clanService = clanService;
    }

    public bool IsValidClanName(string clanName) {
      // Clan names reuse the same validation as player names.
      return PlayerNameHelper.IsPlayerNameValid(clanName);
    }

    public int GetCreationCost() {
      // Read from the game database on every call, so it reflects the currently loaded setup.
      return GlobalContext.GetModel<GameDatabaseModel>().Database.UserSetup.ClanCreationCost;
    }

    public IPromise<Clan> CreateClan(string clanName, ClanModificationData modifications, bool withIndicator) {
      // This check runs before all other checks, so a duplicate call is rejected even if the other
      // conditions have changed.
      if (isCreating) {
        return Promise<Clan>.Rejected(new Exception("Already creating."));
      }

      bool reachable = GlobalContext.GetService<NetworkService>().InternetReachable();
      if (!reachable) {
        return Promise<Clan>.Rejected(new NoInternetException());
      }

      if (!clanService.IsClanFeatureUnlocked()) {
        return Promise<Clan>.Rejected(new Exception("Clan feature is not unlocked."));
      }

      if (clanService.IsClanMember()) {
        return Promise<Clan>.Rejected(new Exception("Player is already in a clan."));
      }

      if (!IsValidClanName(clanName)) {
        return Promise<Clan>.Rejected(new Exception("Invalid clan name."));
      }

      // The currency is cast to int before the comparison. Example: with a cost of 500, a balance
      // of 499 is rejected and 500 passes. This is a local check only.
      int softCurrency = (int) GlobalContext.GetModel<IGameState>().User.SoftCurrency;
      if (softCurrency < GetCreationCost()) {
        return Promise<Clan>.Rejected(new Exception("Not enough SC."));
      }

      // The flag is set only after every local check has passed, so an early rejection never
      // leaves it stuck at true.
      isCreating = true;
      return CreateClanRequest.SendRequest(clanName, modifications, withIndicator)
        .Then(OnClanCreated).Catch(OnCreationFailed);
    }

    /// <summary>
    /// Clears the flag first so a later attempt is possible, then dispatches ClanCreatedSignal
    /// followed by ClanJoinedSignal.
    /// </summary>
    private void OnClanCreated(Clan clan) {
      isCreating = false;
      LOGGER.LogInfo("Clan created: {0}", clan.Tag);
      GlobalContext.GetSignal<ClanCreatedSignal>().Dispatch(clan);
      GlobalContext.GetSignal<ClanJoinedSignal>().Dispatch(clan);
    }

    /// <summary>
    /// Clearing the flag here lets the player retry after a failed request.
    /// </summary>
    private void OnCreationFailed(Exception exception) {
      isCreating = false;
      LOGGER.LogException("CreateClanHandler", exception);
    }
  }
}
