/*
 * Runs a list of coroutine factories one after another on this component, then calls the finished
 * callback. Play restarts from the beginning. If the component isn't active and enabled, the run
 * waits until OnEnable. With an empty sequence the callback fires inside Play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityUtilities.Extensions;
using UnityEngine;

namespace Assets.GameToolBox.UnityUtilities.Coroutines.impl
{
	public class CoroutineSequencer : MonoBehaviour
	{
		private readonly List<Func<IEnumerator>> sequence = new List<Func<IEnumerator>>();
		private bool playOnEnable;
		private Action finishedCallback;

		public int SequenceLength { get { return sequence.Count; } }
		public bool IsPlaying { get; private set; }



		private void OnEnable()
		{
			if (playOnEnable)
			{
				this.playOnEnable = false;
				this.StartCoroutine(PlaySequence());
			}
		}



		public void AddToSequence(Func<IEnumerator> routine)
		{
			this.sequence.Add(routine);
		}

		public void ClearSequence()
		{
			this.sequence.Clear();
		}

		public void SetFinishedCallback(Action callback)
		{
			this.finishedCallback = callback;
		}

		public void Play()
		{
			this.Stop();

			if (this.isActiveAndEnabled)
			{
				this.playOnEnable = false;
				this.StartCoroutine(PlaySequence());
			}
			else
			{
				this.playOnEnable = true;
			}
		}

		public void Stop()
		{
			this.StopAllCoroutines();
			this.IsPlaying = false;
		}

		private IEnumerator PlaySequence()
		{
			this.IsPlaying = true;
			// The list must not change while the sequence plays, since the foreach would throw on
			// its next step.
			foreach (var func in sequence)
			{
				// Each factory is called only when it is reached, so a replay gets fresh
				// enumerators. The yield waits for that routine to finish.
				yield return StartCoroutine(func());
			}
			this.IsPlaying = false;

			finishedCallback.TryInvoke();
		}
	}
}
