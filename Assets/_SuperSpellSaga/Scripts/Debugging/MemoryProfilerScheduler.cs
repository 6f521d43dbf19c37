/*
 * Holds inspector settings for a memory schedule, but Awake destroys the component as soon as it
 * wakes, and the MemorySchedule coroutine yields once and then ends.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Debugging;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Debugging
{
	public class MemoryProfilerScheduler : MonoBehaviour
	{
		[SerializeField]
		private float interval = 5f;

		[SerializeField]
		[Tooltip("The amount of memory allocations within interval (in MB) at which a warning is displayed.")]
		private float pressureThreshold = 10f;

		[SerializeField]
		private bool warningOnly = false;

		private static MemoryProfilerScheduler instance;

		private long currentHeap;

		private void Awake()
		{
			// Object.Destroy removes only this component, not its GameObject, and does so at the
			// end of the current frame.
			Object.Destroy(this);
		}

		private IEnumerator MemorySchedule(float interval)
		{
			yield return null;
		}
	}
}
