/*
 * Plays a particle burst aimed at a target transform, then returns a coroutine that waits one main
 * duration of the emitter before stopping it.
 */
using System.Collections;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views
{
    public class ManaDropProjector : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem emitter;

        [SerializeField]
        private ImplodingEmitter imploder;


        public IEnumerator Emit(Transform target)
        {
            imploder.targetPos = target;
            emitter.Play();

            yield return new WaitForSeconds(emitter.main.duration);
            emitter.Stop();
        }
    }
}
