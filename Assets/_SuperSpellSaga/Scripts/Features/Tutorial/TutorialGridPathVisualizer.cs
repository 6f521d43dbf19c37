/*
 * Path marker visual driven by one Animator bool: OnStart shows the marker and waits until the
 * animator reports the Down state, and OnEnd waits for Up and then hides it. OnCoordinateReached
 * does nothing.
 */
using System.Collections;
using UnityEngine;
using UnityUtilities.Animation.AnimationEvents;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial
{
    public class TutorialGridPathVisualizer : MonoBehaviour, IGridPathVisualizer
    {
        private const string IS_DOWN = "IsDown";
        private const string UP_STATE = "Up";
        private const string DOWN_STATE = "Down";

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private GameObject visuals;
        [SerializeField]
        private AnimatorEventDispatcher eventDispatcher;


        /// <summary>
        /// Explicit interface implementation that hands the interface this component's own
        /// Transform.
        /// </summary>
        Transform IGridPathVisualizer.transform => this.transform;

        private void Awake ()
        {
            // Starts hidden with the bool cleared, so nothing shows until the first OnStart.
            this.Hide();
        }

        public void Hide ()
        {
            this.animator.SetBool(IS_DOWN, false);
            this.visuals.SetActive(false);
        }

        public IEnumerator OnStart ()
        {
            this.visuals.SetActive(true);
            this.animator.SetBool(IS_DOWN, true);

            yield return this.StartCoroutine(this.WaitForState(DOWN_STATE));
        }

        public IEnumerator OnCoordinateReached ()
        {
            yield break;
        }

        public IEnumerator OnEnd ()
        {
            this.animator.SetBool(IS_DOWN, false);

            yield return this.StartCoroutine(this.WaitForState(UP_STATE));
            this.Hide();
        }

        private IEnumerator WaitForState (string state)
        {
            int stateNameHash = Animator.StringToHash(state);
            // Checks once per frame against the state hash the event dispatcher reports; the wait
            // lasts as long as that state is not reported.
            while (this.eventDispatcher.CurrentAnimatorStateHash != stateNameHash)
            {
                yield return null;
            }
        }
    }
}
