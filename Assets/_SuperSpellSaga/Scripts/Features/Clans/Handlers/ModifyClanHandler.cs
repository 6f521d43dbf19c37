using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Handlers {
  /// <summary>
  /// Changes the player's clan settings. Only members allowed to modify the clan may do so; after
  /// the backend accepted the change it is applied locally and sent to the other members.
  /// </summary>
  public class ModifyClanHandler {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ModifyClanHandler));

    private readonly ClanService clanService;

    public ModifyClanHandler(ClanService clanService) {
      this.clanService = clanService;
    }

    public IPromise Modify(ClanModificationData modifications, bool allowAutomaticError = false) {
      bool reachable = GlobalContext.GetService<NetworkService>().InternetReachable();
      if (!reachable) {
        return Promise.Rejected(new NoInternetException());
      }

      if (!clanService.CanModifyClan()) {
        return Promise.Rejected(new Exception("Not allowed to modify the clan."));
      }

      return ModifyClanRequest.SendRequest(modifications, allowAutomaticError).Then(() => OnModified(modifications));
    }

    private void OnModified(ClanModificationData modifications) {
      LOGGER.LogInfo("Clan modified.");
      clanService.GetPlayerClan().ApplyModification(modifications);
      // SendClanUpdateMessage dispatches the clan updated signal for the local player.
      GlobalContext.GetService<ClanChatService>().SendClanUpdateMessage(false, new ModifiedClanUpdate(modifications));
    }
  }
}
