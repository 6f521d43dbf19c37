/*
 * Drives the idle animation of a spell-category badge. Awake sets the LoopIdle default.
 * SetAttachment rewires a one-shot listener on the attachment's reached-position signal and forces
 * idle. That signal then triggers SpawnPositionReached once. If the object is re-enabled after the
 * entry has arrived, OnEnable forces idle so the movement animation is skipped.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using UnityEngine;
using UnityUtilities.Animation;
using UnityUtilities.Animation.Parameters;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
    public class SpellCategoryVisualizer : MonoBehaviour
    {
        /// <summary>
        /// Exposed for other code; this class does not read it.
        /// </summary>
        public bool OnlyForFirstSpawn => onlyForFirstSpawn;


        [SerializeField]
        private AdvancedAnimator animator;

        [SerializeField]
        private bool loopIdle;

        [SerializeField]
        private bool onlyForFirstSpawn;


        private IGridEntryAttachment attachment;
        private bool hasReachedSpawnPosition;


        private void Awake()
        {
            animator.SetDefaultParameter(BoolAnimatorParameter.Create("LoopIdle", loopIdle), true);
        }

        private void OnEnable()
        {
            if (hasReachedSpawnPosition)
            {
                // Skip movement animation and directly idle
                animator.SetTrigger("ForceIdle");
            }
        }


        public void SetAttachment(IGridEntryAttachment attachment)
        {
            if (this.attachment != null)
            {
                this.attachment.InteractionEventDispatcher.EntryReachedPositionSignal.RemoveListener(OnEntryReachedPosition);
            }

            this.attachment = attachment;
            this.attachment.InteractionEventDispatcher.EntryReachedPositionSignal.AddListener(OnEntryReachedPosition);

            // Reset so a reused badge plays its spawn sequence again for the new attachment.
            hasReachedSpawnPosition = false;
            animator.SetTrigger("ForceIdle");
        }

        private void OnEntryReachedPosition()
        {
            hasReachedSpawnPosition = true;
            // Removed after the first arrival, so later moves don't trigger the spawn animation
            // again.
            attachment.InteractionEventDispatcher.EntryReachedPositionSignal.RemoveListener(OnEntryReachedPosition);

            animator.SetTrigger("SpawnPositionReached");
        }
    }
}
