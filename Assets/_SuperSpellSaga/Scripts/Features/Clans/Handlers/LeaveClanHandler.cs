/*
 * Leaves the local player's clan: it checks connectivity and membership, sends the leave request
 * and, once the backend accepts it, tells the clan chat, clears the user's clan state and
 * dispatches the left signal. It rejects with NoInternetException when offline and resolves true
 * after leaving.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Handlers {
  /// <summary>
  /// Leaves the player's clan. The promise gives false when there was no clan to leave.
  /// </summary>
  public class LeaveClanHandler {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LeaveClanHandler));

    private readonly ClanService clanService;

    public LeaveClanHandler(ClanService clanService) {
      this.clanService = clanService;
    }

    public IPromise<bool> LeaveClan(bool allowAutomaticError = false) {
      // Connectivity is checked before membership, so an offline player who has no clan gets a
      // rejection rather than false.
      bool reachable = GlobalContext.GetService<NetworkService>().InternetReachable();
      if (!reachable) {
        return Promise<bool>.Rejected(new NoInternetException());
      }

      if (!clanService.IsClanMember()) {
        return Promise<bool>.Resolved(false);
      }

      // OnClanLeft runs only when the request resolves; a rejected request passes through Then,
      // and user.Clan stays set.
      return LeaveClanRequest.SendRequest(allowAutomaticError).Then(() => OnClanLeft());
    }

    /// <summary>
    /// The clan is told first, while the chat is still connected; then the local state is
    /// cleared and the left signal disconnects the chat.
    /// </summary>
    private bool OnClanLeft() {
      User user = GlobalContext.GetModel<IGameState>().User;
      // The clan is held here before user.Clan is cleared, so the log, the signal and Dispose
      // still reach it.
      Clan clan = user.Clan;
      LOGGER.LogInfo("User left clan: {0}", clan.Tag);

      ClanChatService clanChatService = GlobalContext.GetService<ClanChatService>();
      clanChatService.SendMessage(new EventClanLogMessage(EClanLogEvents.Leave, user.PlayerTag, user.PlayerName));
      clanChatService.SendClanUpdateMessage(false, new MemberLeftClanUpdate(user.PlayerTag));

      user.Clan = null;
      user.Score.ClanTag = string.Empty;
      GlobalContext.GetSignal<ClanLeftSignal>().Dispatch(clan);
      // Dispose comes after the dispatch, so listeners get the clan before it is disposed.
      clan.Dispose();
      return true;
    }
  }
}
