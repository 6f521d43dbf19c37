/*
 * Progress bar that slides its fill RectTransform linearly from startPosition to endPosition as
 * Progress changes. For example, going from (-300,0) to (0,0), the fill sits at (-150,0) at half
 * progress.
 */
using UnityEngine;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SceneLoading
{
    public class GameLoadingBar : ProgressBar
    {
        [SerializeField]
        private RectTransform fill;

        [SerializeField]
        private Vector2 startPosition;

        [SerializeField]
        private Vector2 endPosition;

        protected override void OnProgressUpdated()
        {
            base.OnProgressUpdated();
            var currentPosition = Vector2.Lerp(startPosition, endPosition, Progress);
            fill.anchoredPosition = currentPosition;
        }
    }
}
