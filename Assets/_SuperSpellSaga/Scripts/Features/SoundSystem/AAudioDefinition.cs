/*
 * Base asset for a playable sound: no clip, volume 1 and pitch 1 until a subclass overrides them.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem {

    public class AAudioDefinition : ScriptableObject {

        public virtual AudioClip AudioClip => null;

        public virtual float Volume => 1.0f;

        public virtual float Pitch => 1.0f;

    }

}
