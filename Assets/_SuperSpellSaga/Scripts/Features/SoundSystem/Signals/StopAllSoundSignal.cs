/*
 * An empty Signal subclass with no payload and no added members.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Signals {

    public class StopAllSoundSignal : Signal {

    }

}
