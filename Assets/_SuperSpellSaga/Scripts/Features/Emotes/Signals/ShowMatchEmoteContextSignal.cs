/*
 * Carries a player and an emote context; MatchEmotesConfig binds it to the command that picks a
 * fitting emote.
 */
using _SuperSpellSaga.Scripts.Emotes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Emotes.Signals
{
    public class ShowMatchEmoteContextSignal : Signal<SuperSpellPlayer, EmoteDefinition.EmoteContext> {}
}
