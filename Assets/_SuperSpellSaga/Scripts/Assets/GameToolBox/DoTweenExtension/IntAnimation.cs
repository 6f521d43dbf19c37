/*
 * The integer form of the float animation. DOTween's int overload reads the start through the
 * getter, which is already set to the start value, and tweens to the end value over the duration.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System;

namespace Assets.GameToolBox.DoTweenExtension
{
	public class IntAnimation : ValueAnimation<int>
	{
		public IntAnimation(Action<int> updateDelegate, AnimationData<int> animationData) : base(updateDelegate, animationData)
		{
		}

		protected override Tweener CreateTweener(DOGetter<int> getter, DOSetter<int> setter, AnimationData<int> data)
		{
			return DOTween.To(getter, setter, data.EndValue, data.Duration);
		}
	}
}
