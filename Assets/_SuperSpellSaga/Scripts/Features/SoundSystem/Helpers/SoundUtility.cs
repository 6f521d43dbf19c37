/*
 * An Animator extension that calls StopAll on every AnimationKeyAudioPlayer on the animator's
 * GameObject. A shared static list receives the components and is cleared afterwards so it can be
 * reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Helpers {

    public static class SoundUtility {

        private static readonly List<AnimationKeyAudioPlayer> keyPlayerList = new List<AnimationKeyAudioPlayer>();

        public static void StopAllSounds( this Animator animator ) {

            animator.GetComponents( keyPlayerList );

            foreach( var keyPlayer in keyPlayerList ) {
                keyPlayer.StopAll();
            }

            keyPlayerList.Clear();
        }

    }

}
