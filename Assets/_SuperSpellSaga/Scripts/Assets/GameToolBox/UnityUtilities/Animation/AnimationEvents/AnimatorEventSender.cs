/*
 * Maps event codes of type T to Signals, using the comparer from GetComparer. Listeners are
 * attached to the Signal for their code, and SendEvent dispatches that Signal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtilities.Communication.Signals.impl;
using ClassExtensions.Extensions;

namespace Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents
{
	public class AnimatorEventSender<T> : MonoBehaviour
	{
		private Dictionary<T, Signal> listeners = new Dictionary<T, Signal>();

		/// <summary>
		/// Replaces the dictionary created by the field initializer, so listeners added before
		/// Awake are lost.
		/// </summary>
		private void Awake()
		{
			this.listeners = new Dictionary<T, Signal>(this.GetComparer());
		}

		protected virtual IEqualityComparer<T> GetComparer()
		{
			return EqualityComparer<T>.Default;
		}

		/// <summary>
		/// A code with no registered Signal is ignored.
		/// </summary>
		private void SendEvent(T eventCode)
		{
			if (this.listeners.TryGetValue(eventCode, out var signal))
			{
				signal.Dispatch();
			}
		}

		public void AddEventListener(T eventCode, Action listener)
		{
			// The listener is added to the Signal that GetOrAdd returns for this code.
			this.listeners.GetOrAdd(eventCode).AddListener(listener);
		}

		public void RemoveEventListener(T eventCode, Action listener)
		{
			if (this.listeners.TryGetValue(eventCode, out Signal signal))
			{
				signal.RemoveListener(listener);
			}
		}
	}
}
