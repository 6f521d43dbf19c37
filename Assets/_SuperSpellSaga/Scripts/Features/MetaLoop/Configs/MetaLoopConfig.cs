/*
 * Wires four meta-loop signals to their commands when the configuration system calls Bind. The
 * four signals are showing the player profile, a friend's online status change, rating the game
 * and showing the spell deck. Each signal is fetched from the global context and paired with a
 * command object created here, at bind time. The commands therefore exist before any of these
 * signals is dispatched.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.GameRating;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Commands;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Configs
{
    /// <summary>
    /// A plain config entry rather than a scene component, so it needs no serialized references.
    /// </summary>
    public class MetaLoopConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            binder.SignalBinder
                .BindCommand(
                    GlobalContext.GetSignal<ShowPlayerProfileSignal>(),
                    new ShowPlayerProfileCommand());

            binder.SignalBinder
                .BindCommand(
                    GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>(),
                    new FriendOnlineStatusChangedCommand());
            
            binder.SignalBinder
                .BindCommand(
                    GlobalContext.GetSignal<RateGameSignal>(),
                    new RateGameCommand());
            
            binder.SignalBinder
                .BindCommand(
                    GlobalContext.GetSignal<ShowSpellDeckSignal>(),
                    new ShowSpellDeckCommand());
        }
    }
}
