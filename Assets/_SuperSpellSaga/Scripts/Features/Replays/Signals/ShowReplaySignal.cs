/*
 * Signal carrying a match and a player tag, dispatched by ReplayDialog to play a stored replay.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.Signals
{
    public class ShowReplaySignal : Signal<MatchData, string>
    {
    }
}
