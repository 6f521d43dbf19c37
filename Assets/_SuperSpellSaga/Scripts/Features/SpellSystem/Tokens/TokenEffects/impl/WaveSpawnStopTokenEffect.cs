/*
 * Keeps the owner's next wave spawn from happening while the token is attached. It runs once on
 * attach and again on every turn update; each time, if the owner's wave data shows no pending
 * spawn delay, it pushes the next spawn back by one turn, with the token as the cause.
 * EffectStarted fires on attach, and EffectFinished fires only on a detach that is not
 * cleanup-only.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    /// <inheritdoc />
    public class WaveSpawnStopTokenEffect : ATokenEffect
    {
        protected override void AttachTo(TokenEntryAttachment token)
        {
            base.AttachTo(token);

            // Subscribing on attach means the spawn is pushed back again on every turn for as long
            // as the token lives.
            GlobalContext.GetSignal<TurnUpdatedSignal>().AddListener(OnTurnUpdated);
            
            FireEvent(ETokenEvents.EffectStarted);
            
            //update immediately
            DelaySpawn(true);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            if (!isCleanupOnly)
            {
                FireEvent(ETokenEvents.EffectFinished);
            }
            
            // Unsubscribing stops the turn-by-turn pushback once the token is gone.
            GlobalContext.GetSignal<TurnUpdatedSignal>().RemoveListener(OnTurnUpdated);
            
            base.Detach(isCleanupOnly);
        }

        private void OnTurnUpdated()
        {
            DelaySpawn(false);
        }

        private void DelaySpawn(bool visualize)
        {
            var waveData =
                GlobalContext.GetModel<IGridWaveModel>()
                    .GetPlayerData(token.Owner);

            // Only a delay of 0 is topped up, so delays never pile up. For example, at 0 it adds 1
            // turn; at 1 it does nothing.
            if (waveData.SpawnDelay == 0)
            {
                waveData.ModifyNextSpawnTurn(EWaveTurnUpdateReasons.Effect, 1, token);
            }
        }
    }
}
