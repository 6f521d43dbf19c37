/*
 * Toggles a status-effect animation through an Animator: Activate and Deactivate drive the
 * IsActive bool, Break clears it and may fire a break trigger, and the buff and debuff triggers
 * fire only when their inspector flags are on.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views
{
    public class CharacterStatusEffectVisualizer : MonoBehaviour, ICharacterStatusEffectVisualizer
    {
        [SerializeField] private Animator animator;
        [SerializeField] private bool hasBuff;
        [SerializeField] private bool hasDebuff;
        [SerializeField] private bool hasBreak;

        private const string IsActiveBool = "IsActive";
        private const string BreakTrigger = "Break";
        private const string BuffTrigger = "Buff";
        private const string DebuffTrigger = "Debuff";

        private bool isActive;
        
        public void Activate()
        {
            // The isActive guard writes the bool only on the change from inactive to active;
            // repeated Activate calls do nothing.
            if (!isActive)
            {
                isActive = true;
                animator.SetBool(IsActiveBool, true);
            }
        }

        public void ShowBuff()
        {
            if (hasBuff)
            {
                animator.SetTrigger(BuffTrigger);
            }
        }
        
        public void ShowDebuff()
        {
            if (hasDebuff)
            {
                animator.SetTrigger(DebuffTrigger);
            }
        }
        
        /// <summary>
        /// Unlike Activate, Deactivate and Break write the bool every time, so they reset the
        /// animator even if isActive was already false.
        /// </summary>
        public void Deactivate()
        {
            animator.SetBool(IsActiveBool, false);
            isActive = false;
        }

        public void Break()
        {
            isActive = false;
            animator.SetBool(IsActiveBool, false);
            if (hasBreak)
            {
                animator.SetTrigger(BreakTrigger);
            }
        }
    }
}
