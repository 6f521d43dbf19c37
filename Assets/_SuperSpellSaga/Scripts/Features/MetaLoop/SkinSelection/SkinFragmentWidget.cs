using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection
{
    /// <summary>
    /// Adds received skin fragments one after another: each fragment raises FragmentAddedEvent
    /// after its delay, and AddingFinishedEvent follows the last one. Stop ends a running sequence
    /// without raising the finished event.
    /// </summary>
    public class SkinFragmentWidget : MonoBehaviour
    {
        [SerializeField] private float delayPerFragment = 0.3f;

        public UnityEvent FragmentAddedEvent = new UnityEvent();

        public UnityEvent AddingFinishedEvent = new UnityEvent();

        private Coroutine addRoutine;

        public void AddFragments(int count)
        {
            Stop();
            addRoutine = StartCoroutine(AddFragmentsRoutine(count));
        }

        public void Stop()
        {
            if (addRoutine != null)
            {
                StopCoroutine(addRoutine);
                addRoutine = null;
            }
        }

        private IEnumerator AddFragmentsRoutine(int count)
        {
            for (int i = 0; i < count; i++)
            {
                yield return new WaitForSeconds(delayPerFragment);
                FragmentAddedEvent.Invoke();
            }

            addRoutine = null;
            AddingFinishedEvent.Invoke();
        }
    }
}
