/*
 * A serializable emote event in a replay, holding a tick, an emote id and a match player id.
 * ShowEmote resolves the player from the global player model by that id and dispatches a
 * match-emote signal carrying the player and the emote id.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays
{
  [System.Serializable]
  public class ReplayEmote
  {
    public int Tick;
    public int EmoteId;
    public int MatchPlayerId;

    public void ShowEmote()
    {
      IPlayerModel playerModel = GlobalContext.GetModel<IPlayerModel>();
      SuperSpellPlayer player = playerModel.GetPlayer(MatchPlayerId);
      
      GlobalContext.GetSignal<ShowMatchEmoteSignal>().Dispatch(new MatchEmoteVO(player, EmoteId));
    }
  }
}
