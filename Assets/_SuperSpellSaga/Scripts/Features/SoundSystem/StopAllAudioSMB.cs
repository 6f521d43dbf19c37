/*
 * An animator state behaviour that calls StopAll on the animator's AnimationKeyAudioPlayer when
 * its state is entered or left, as the two serialized flags select. The base callback runs first,
 * and a missing player component is skipped.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem {

    public class StopAllAudioSMB : StateMachineBehaviour {

        [SerializeField]
        private bool onEnter = false;

        [SerializeField]
        private bool onExit = false;

        public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
            base.OnStateExit( animator, stateInfo, layerIndex );
            if( onExit )
                animator.GetComponent<AnimationKeyAudioPlayer>()?.StopAll();
        }

        public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
            base.OnStateEnter( animator, stateInfo, layerIndex );
            if( onEnter )
                animator.GetComponent<AnimationKeyAudioPlayer>()?.StopAll();
        }

    }

}
