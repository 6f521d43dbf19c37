/*
 * Animates opening and closing by scaling scaleNode with DOTween between zero and one over
 * duration seconds. It reports finished through the tween's completion callback.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    public class TweenDialogRenderer : DialogRenderer
    {
        [SerializeField]
        private float duration = 1f;

        [SerializeField]
        private Ease ease = Ease.Linear;

        [SerializeField]
        private Transform scaleNode;

        private Tweener tweener;

        public override void Open()
        {
            KillRunningTweener();
            // Open always starts from zero, while Close shrinks from whatever the current scale
            // is.
            scaleNode.localScale = Vector3.zero;
            tweener = scaleNode.DOScale(Vector3.one, duration).SetEase(ease).OnComplete(FinishOpen)
                .Play();
        }

        public override void Close()
        {
            KillRunningTweener();
            tweener = scaleNode.DOScale(Vector3.zero, duration).SetEase(ease).OnComplete(FinishClose)
                .Play();
        }

        /// <summary>
        /// Killing a playing tween skips its OnComplete, so an interrupted open or close never
        /// reports finished.
        /// </summary>
        private void KillRunningTweener()
        {
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
                tweener = null;
            }
        }
    }
}
