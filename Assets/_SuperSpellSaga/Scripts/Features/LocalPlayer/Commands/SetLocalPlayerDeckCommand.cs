/*
 * Reacts to a deck change only by dispatching SaveLocalPlayerDataSignal, so persisting the local
 * player data is its only effect.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands
{
    public class SetLocalPlayerDeckCommand : ICommand<IEnumerable<ObscuredLong>>
    {
        public void Execute(IEnumerable<ObscuredLong> deck)
        {
            GlobalContext.GetSignal<Signals.SaveLocalPlayerDataSignal>().Dispatch();
        }
    }
}
