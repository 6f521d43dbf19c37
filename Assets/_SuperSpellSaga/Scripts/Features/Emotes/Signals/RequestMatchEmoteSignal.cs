/*
 * Carries the int id of an emote the local player tapped, as dispatched by EmoteEntryRenderer.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Emotes.Signals
{
    public class RequestMatchEmoteSignal : Signal<int> {}
}
