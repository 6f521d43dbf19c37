/*
 * Damage animation trigger that defers to DistancedDamageAnimationTrigger only while the linked
 * entry animator reports the entry as spawned; otherwise it plays nothing.
 */
using _SuperSpellSaga.Scripts.Features.Emotes.Match;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
    public class GridEntryBlastTrigger : DistancedDamageAnimationTrigger
    {
        [SerializeField]
        private GridEntryAnimator entryAnimator;

        public override void TriggerAnimation(SuperSpellPlayer target)
        {
            if (entryAnimator.IsSpawned)
            {
                base.TriggerAnimation(target);
            }
        }
    }
}
