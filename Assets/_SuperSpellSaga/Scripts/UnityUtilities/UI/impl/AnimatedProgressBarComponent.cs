using UnityEngine;

namespace UnityUtilities.UI.impl
{
    /// <summary>
    /// Moves the shown progress of a progress bar towards the target at a fixed speed (progress
    /// per second) each frame.
    /// </summary>
    public class AnimatedProgressBarComponent : MonoBehaviour
    {
        [SerializeField] private ProgressBar progressBar;
        [SerializeField] private float speed = 1f;

        private float shownProgress;
        private float targetProgress;

        public void SetProgress(float progress)
        {
            targetProgress = progress;
        }

        public void SetProgressImmediately(float progress)
        {
            targetProgress = progress;
            shownProgress = progress;
            progressBar.SetProgress(progress);
        }

        private void Update()
        {
            if (shownProgress == targetProgress)
            {
                return;
            }

            shownProgress = Mathf.MoveTowards(shownProgress, targetProgress, speed * Time.deltaTime);
            progressBar.SetProgress(shownProgress);
        }
    }
}
