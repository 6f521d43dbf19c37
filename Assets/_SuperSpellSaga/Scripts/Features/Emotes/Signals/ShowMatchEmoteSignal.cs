/*
 * Carries the chosen emote and its player; the emote panel listens to it to close itself.
 */
using Assets._SuperSpellSaga.Scripts.Features.Emotes.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Emotes.Signals
{
    public class ShowMatchEmoteSignal : Signal<MatchEmoteVO> {}
}
