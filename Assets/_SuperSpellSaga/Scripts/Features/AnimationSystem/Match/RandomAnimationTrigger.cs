/*
 * Keeps toggling one bool animator parameter on every Animator under this object, inactive ones
 * included. Each cycle waits a random delay, sets the parameter true, waits a random duration and
 * sets it false. Each OnEnable collects the animators again and starts a new, endless coroutine
 * loop.
 */
using System.Collections;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.AnimationSystem.Match
{
    public class RandomAnimationTrigger : MonoBehaviour
    {
        [SerializeField] private string parameterName;
        [SerializeField] private float minStartDelay;
        [SerializeField] private float maxStartDelay;

        [SerializeField] private float minDuration;
        [SerializeField] private float maxDuration;

        private Animator[] animators;

        private void OnEnable()
        {
            CollectAnimators();

            StartCoroutine(PerformAnimation());
        }

        private IEnumerator PerformAnimation()
        {
            while (true)
            {
                // The float overload of Random.Range includes both ends, so a range of 2 to 5
                // waits anywhere from 2 to 5 seconds.
                yield return new WaitForSeconds(Random.Range(minStartDelay, maxStartDelay));

                foreach (var animator in animators)
                {
                    animator.SetBool(parameterName, true);
                }

                yield return new WaitForSeconds(Random.Range(minDuration, maxDuration));

                foreach (var animator in animators)
                {
                    animator.SetBool(parameterName, false);
                }
            }
        }

        private void CollectAnimators()
        {
            // Passing true includes inactive children. The array is fixed until the next OnEnable,
            // so animators added later are not toggled.
            animators = GetComponentsInChildren<Animator>(true);
        }
    }
}
