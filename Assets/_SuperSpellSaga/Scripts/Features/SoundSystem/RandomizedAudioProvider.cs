/*
 * An audio provider holding a public array of definitions. The indexed lookup checks bounds, and
 * on a miss it logs an error and returns null. The parameterless lookup picks a random entry other
 * than the one it returned last. That last pick is stored on the asset, so every caller sharing
 * this provider shares it.
 */
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem {

    [CreateAssetMenu( fileName = "RandomizedAudioProvider", menuName = "SuperSpellSaga/Audio/Provider - Randomized" )]
    public class RandomizedAudioProvider : AAudioProvider {

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof( RandomizedAudioProvider ));

        public AAudioDefinition[] AudioClips = null;
        private AAudioDefinition lastPlayed;

        public override int Count => this.AudioClips == null? 0:this.AudioClips.Length;

        public override AAudioDefinition GetAudioClip( int index ) {
            if( AudioClips.Length <= index || index < 0 ) {
                LOGGER.LogError( "Index out of boungs, index: {0}, AudioProvider: {1}!", index, this.name );
                return null;
            }

            return AudioClips[index];
        }

        public override AAudioDefinition GetAudioClip() {
            // A single entry is returned directly, without drawing and without updating
            // lastPlayed.
            if( AudioClips.Length == 0 ) {
                return null;
            }else if( AudioClips.Length == 1 ) {
                return AudioClips[0];
            }

            AAudioDefinition result = null;
            // Draws again until the pick differs from the last one. With duplicate entries that
            // are all the same definition, that definition is returned.
            do {
                // Random.Range with ints excludes the upper bound, so indexes run from 0 to Length
                // - 1. For example, with entries A, B and C and A played last, drawing A repeats
                // until B or C comes up.
                result = AudioClips[Random.Range( 0, this.AudioClips.Length )];
            } while( result == this.lastPlayed && System.Array.Exists( this.AudioClips, clip => clip != this.lastPlayed ) );

            this.lastPlayed = result;
            return result;
        }
    }

}
