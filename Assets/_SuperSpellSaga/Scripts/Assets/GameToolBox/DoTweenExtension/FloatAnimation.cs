/*
 * Tweens a float toward the animation data's end value over its duration with DOTween. The tween
 * reads its start through the getter, which the base class has just set to the start value.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System;

namespace Assets.GameToolBox.DoTweenExtension
{
	public class FloatAnimation : ValueAnimation<float>
	{
		public FloatAnimation(Action<float> updateDelegate, AnimationData<float> animationData) : base(updateDelegate, animationData)
		{
		}

		protected override Tweener CreateTweener(DOGetter<float> getter, DOSetter<float> setter, AnimationData<float> data)
		{
			return DOTween.To(getter, setter, data.EndValue, data.Duration);
		}
	}

}
