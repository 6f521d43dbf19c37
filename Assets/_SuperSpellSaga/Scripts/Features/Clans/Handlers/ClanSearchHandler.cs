/*
 * Runs a clan search on the server with a filter, rejecting immediately if the filter check fails
 * or the device is offline, and otherwise returning the promise of the find-clans request. A
 * request failure is only logged here.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Handlers {
  public class ClanSearchHandler {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ClanSearchHandler));

    public bool IsValidFilter(ClanFilter filter) {
      return true;
    }

    public IPromise<List<Clan>> SearchClans(ClanFilter filter, bool withIndicator = true) {
      if (!IsValidFilter(filter)) {
        return Promise<List<Clan>>.Rejected(new Exception("Invalid filter."));
      }

      bool reachable = GlobalContext.GetService<NetworkService>().InternetReachable();
      if (!reachable) {
        return Promise<List<Clan>>.Rejected(new NoInternetException());
      }

      // OnRequestFailed is handed to the request itself, so this class does not add its own Catch
      // to the returned promise.
      return FindClansRequest.SendRequest(filter, withIndicator, OnRequestFailed);
    }

    private void OnRequestFailed(Exception exception) {
      LOGGER.LogInfo("Failed to search clans.");
    }
  }
}
