/*
 * Shows or hides the arrow by toggling its GameObject, and starts or stops its legacy Animation,
 * snapping it back to the starting pose when stopped.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class UpgradeArrow : MonoBehaviour
    {
        [SerializeField] private Animation animator;

        public void SetVisible(bool isVisible)
        {
            gameObject.SetActive(isVisible);
        }
        
        public void SetAnimated(bool isAnimated)
        {
            if (isAnimated)
            {
                animator.enabled = true;
                animator.playAutomatically = true;
            }
            else
            {
                // Rewind and Sample apply the first frame before disabling, so the arrow does not
                // freeze mid-motion.
                animator.Rewind();
                animator.Sample();
                animator.enabled = false;
            }
        }
    }
}
