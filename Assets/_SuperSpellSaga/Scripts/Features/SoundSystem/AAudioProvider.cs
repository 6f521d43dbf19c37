/*
 * Base asset for a source of audio definitions; by default it reports zero entries and returns
 * null from both lookups.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem {
    public class AAudioProvider : ScriptableObject {

        public virtual int Count => 0;

        public virtual AAudioDefinition GetAudioClip( int index ) => null;

        public virtual AAudioDefinition GetAudioClip() => null;

    }

}
