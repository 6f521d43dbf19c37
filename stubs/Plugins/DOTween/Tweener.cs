// Stand-in for DOTween: a tween that moves one value from its start to an end value.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
    }
}
