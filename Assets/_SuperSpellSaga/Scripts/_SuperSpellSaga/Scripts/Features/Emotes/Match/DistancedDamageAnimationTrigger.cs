using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace _SuperSpellSaga.Scripts.Features.Emotes.Match
{
    /// <summary>
    /// Plays an animator trigger when a player takes damage, delayed by this object's distance to
    /// the damaged character, so the hit spreads out from the character like a shock wave.
    /// </summary>
    public class DistancedDamageAnimationTrigger : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private string triggerName = "Blast";

        [SerializeField]
        private float delayPerDistance = 0.001f;

        [SerializeField]
        private float maxDelay = 0.5f;

        protected virtual void Start()
        {
            GlobalContext.GetSignal<PlayerReceivedDamageSignal>().AddListener(OnPlayerReceivedDamage);
        }

        protected virtual void OnDestroy()
        {
            GlobalContext.GetSignal<PlayerReceivedDamageSignal>().RemoveListener(OnPlayerReceivedDamage);
        }

        public virtual void TriggerAnimation(SuperSpellPlayer target)
        {
            Vector3 origin = GlobalContext.GetService<MatchArenaService>().GetCharacterProjector(target).transform.position;
            float delay = Mathf.Min(Vector3.Distance(origin, transform.position) * delayPerDistance, maxDelay);

            StartCoroutine(PerformTrigger(delay));
        }

        private void OnPlayerReceivedDamage(DamageResult damageResult)
        {
            // Damage that was fully blocked leaves nothing to react to.
            if (damageResult.AppliedDamage > 0)
            {
                TriggerAnimation(damageResult.Target);
            }
        }

        private IEnumerator PerformTrigger(float delay)
        {
            yield return new WaitForSeconds(delay);

            animator.SetTrigger(triggerName);
        }
    }
}
