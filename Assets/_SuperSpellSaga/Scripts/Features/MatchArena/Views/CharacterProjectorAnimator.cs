/*
 * Thin wrapper over a Unity Animator for the hero: it sets the casting, cast-finish and
 * active-spell bools and fires the victory and hit triggers, using parameter hashes computed once
 * when the class loads.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views
{
    public class CharacterProjectorAnimator : MonoBehaviour
    {
        public bool IsCasting
        {
            // Reads back the animator's IsCasting bool, that is, the last value written to it.
            get { return animator.GetBool(IsCastingBool); }
        }

        [SerializeField] private Animator animator;

        private static readonly int FinishCastBool = Animator.StringToHash("FinishCast");
        private static readonly int IsCastingBool = Animator.StringToHash("IsCasting");
        private static readonly int IsActiveSpellBool = Animator.StringToHash("IsActiveSpellRunning");
        private static readonly int VictoryTrigger = Animator.StringToHash("Victory");
        private static readonly int GetHitTrigger = Animator.StringToHash("GetHit");
        
        public void TriggerGetHit()
        {
            animator.SetTrigger(GetHitTrigger);
        }

        public void TriggerVictory()
        {
            animator.SetTrigger(VictoryTrigger);
        }

        /// <summary>
        /// Both bools are written on every call, so passing false for showFinishAnimation clears a
        /// previous finish flag.
        /// </summary>
        public void SetCasting(bool isCasting, bool showFinishAnimation)
        {
            animator.SetBool(IsCastingBool, isCasting);
            animator.SetBool(FinishCastBool, showFinishAnimation);
        }

        public void SetActiveSpellRunning(bool isRunning)
        {
            animator.SetBool(IsActiveSpellBool, isRunning);
        }
    }
}
