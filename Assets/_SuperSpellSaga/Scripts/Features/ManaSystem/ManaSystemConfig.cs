/*
 * Registers the mana feature with the binder. It adds a MatchManaService and binds two commands to
 * global signals: one that earns mana when a spell is created and one that earns mana when a
 * blocked grid is cleared.
 */
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;

using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;

using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.XpSystem.Commands;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.ManaSystem
{
    public class ManaSystemConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            // The service is bound before the commands, so it is already registered when their
            // signals first fire.
            binder.BindService(new MatchManaService());
            // Each command instance is bound to the single signal instance that GlobalContext
            // returns for its type.
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<SpellCreatedSignal>(), new EarnSpellCastManaCommand());
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<BlockedGridClearedSignal>(), new EarnBlockedGridClearManaCommand());
        }
    }
}
