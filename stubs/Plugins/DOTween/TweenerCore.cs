// Stand-in for DOTween: the typed tweener; reads the start value through the getter and writes through the setter.
using System;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly DOGetter<T1> getter;
        private readonly DOSetter<T1> setter;
        private readonly Func<T1, T2, float, T1> interpolate;
        private readonly T2 endValue;
        private T1 startValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> interpolate)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.interpolate = interpolate;
        }

        protected override void Startup()
        {
            startValue = getter();
        }

        protected override void Apply(float easedProgress)
        {
            setter(interpolate(startValue, endValue, easedProgress));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// These option structs are empty here. DOTween's versions carry settings such as snapping and
    /// axis constraints, and no tween in this stub applies any of them.
    /// </summary>
    public struct NoOptions
    {
    }

    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct StringOptions
    {
    }
}
