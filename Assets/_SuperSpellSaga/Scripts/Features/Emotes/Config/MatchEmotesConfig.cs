/*
 * Registers ShowMatchEmoteContextCommand as the handler of ShowMatchEmoteContextSignal, so
 * dispatching that signal with a player and an emote context runs the command's Execute.
 */
using _SuperSpellSaga.Scripts.Emotes;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.Signals;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Emotes.Config
{
    public class MatchEmotesConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            // The generic arguments match the signal's payload types, player first and context
            // second.
            binder.SignalBinder.BindCommand<SuperSpellPlayer, EmoteDefinition.EmoteContext>(
                GlobalContext.GetSignal<ShowMatchEmoteContextSignal>(),
                new ShowMatchEmoteContextCommand());
        }
    }
}
