/*
 * An animator state behaviour that, on state enter, exit or both as its flags select, asks the
 * animator's AnimationKeyAudioPlayer to stop audio from the serialized provider. If no player
 * component is present, the null-conditional call skips it.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem {

    public class StopAudioSMB : StateMachineBehaviour {

        [SerializeField]
        private bool onEnter = false;

        [SerializeField]
        private bool onExit = false;

        [SerializeField]
        private AAudioProvider provider = null;

        public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
            base.OnStateExit( animator, stateInfo, layerIndex );
            if( onExit )
                animator.GetComponent<AnimationKeyAudioPlayer>()?.StopAudio( provider );
        }

        public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
            base.OnStateEnter( animator, stateInfo, layerIndex );
            if( onEnter )
                animator.GetComponent<AnimationKeyAudioPlayer>()?.StopAudio( provider );
        }

    }

}
