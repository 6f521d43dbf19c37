/*
 * Signal sent by GridWavePlayerData.SetNextSpawnTurn with player, caller object, reason and the
 * new turn.
 */
using UnityUtilities.Communication.Signals.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals
{
    public class NextWaveTurnUpdatedSignal : Signal<SuperSpellPlayer, object, EWaveTurnUpdateReasons, int>
    {
    }
}
