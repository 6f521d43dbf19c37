/*
 * A Signal subclass carrying an EAudioCategory and a float, with no added members.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Signals {

    public class SetAudioVolumeSignal : Signal<EAudioCategory, float> {

    }

}
