using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    /// <summary>
    /// Plays the highlight animation of one changed part of a clan banner (colour gradient,
    /// emblem, gem, icon) or of all parts at once.
    /// </summary>
    public class ClanIconWidgetAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        public void TriggerAll()
        {
            animator.SetTrigger("All");
        }

        public void TriggerGradient()
        {
            animator.SetTrigger("Gradient");
        }

        public void TriggerEmblem()
        {
            animator.SetTrigger("Emblem");
        }

        public void TriggerGem()
        {
            animator.SetTrigger("Gem");
        }

        public void TriggerIcon()
        {
            animator.SetTrigger("Icon");
        }
    }
}
