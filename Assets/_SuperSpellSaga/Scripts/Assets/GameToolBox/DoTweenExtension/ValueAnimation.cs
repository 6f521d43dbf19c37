/*
 * Animates a value through a DOTween tweener that a subclass builds. Each step is sent to the
 * update delegate and stored as the current value. Start first writes the start value, then builds
 * the tweener from the current-value getter and the update setter. Finishing or Stop clears the
 * tweener and raises OnFinished.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System;

namespace Assets.GameToolBox.DoTweenExtension
{
	public abstract class ValueAnimation<T>
	{
		private readonly Action<T> updateDelegate;
		private readonly AnimationData<T> animationData;
		private Tweener tweener;
		private T currentValue;



		/// <summary>
		/// A tweener that exists but is paused counts as not playing, so Stop ignores it and Start
		/// builds a new one.
		/// </summary>
		public bool IsPlaying => this.tweener != null && this.tweener.IsPlaying();

		public event Action OnFinished;



		protected ValueAnimation(Action<T> updateDelegate, AnimationData<T> animationData)
		{
			this.updateDelegate = updateDelegate;
			this.animationData = animationData;
		}



		public void Start()
		{
			if (this.IsPlaying)
			{
				return;
			}

			this.UpdateValue(this.animationData.StartValue);
			this.tweener = this.CreateTweener(GetCurrentValue, this.UpdateValue, this.animationData);
			this.tweener.SetEase(this.animationData.Ease);
			this.tweener.OnComplete(this.OnTweenerCompleted);
		}

		/// <summary>
		/// With complete set to true, DOTween completes the tween before killing it, which fires
		/// OnComplete, so OnFinished is raised on both paths.
		/// </summary>
		public void Stop(bool complete)
		{
			if (this.IsPlaying)
			{
				this.tweener.Kill(complete);
				// Kill without completion does not fire OnComplete, so completion is raised here by hand.
				if (!complete)
				{
					OnTweenerCompleted();
				}
			}
		}

		public T GetCurrentValue()
		{
			return this.currentValue;
		}

		private void UpdateValue(T value)
		{
			this.currentValue = value;
			this.updateDelegate(value);
		}

		private void OnTweenerCompleted()
		{
			this.tweener = null;
			this.OnFinished?.Invoke();
		}

		protected abstract Tweener CreateTweener(DOGetter<T> getter, DOSetter<T> setter, AnimationData<T> data);
	}
}
