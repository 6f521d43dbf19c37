// Stand-in for DOTween: the callback delegates and the getter/setter pair of a tween.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
