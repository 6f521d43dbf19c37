/*
 * Mana entry visualizer that, beyond the shared selection setup, sets the card background and icon
 * sprites from the mana type's match definition and swaps that type's candidate visuals in under
 * the candidate container.
 */
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
    public class ManaEntryVisualizer : LocalGridEntryVisualizer<ManaEntryAttachment>
    {
        #region Inspector Variables

        [SerializeField]
        private SpriteRenderer background;
        [SerializeField]
        private SpriteRenderer manaIcon;
        [SerializeField]
        private Transform candidateContainer;

        #endregion

        #region Private Variables

        private Transform candidateVisuals;

        #endregion

        #region Set

        protected override void SetAttachment(ManaEntryAttachment attachment)
        {
            base.SetAttachment(attachment);

            var manaService = GlobalContext.GetService<ManaService>();
            var spriteDefinition = manaService.GetMatchDefinition(attachment.ManaType);

            background.sprite = spriteDefinition.ManaCardBackground;
            manaIcon.sprite = spriteDefinition.ManaCardIcon;

            // The previous candidate object goes back to PrefabPool before a new one is taken, so
            // reusing this visualizer for another mana type does not stack candidate visuals.
            if (candidateVisuals)
            {
                PrefabPool.Pool(candidateVisuals);
            }
            candidateVisuals = PrefabPool.Get(spriteDefinition.EntryCandidateVisuals);
            // Passing false keeps the instance's local position, rotation and scale relative to
            // the container.
            candidateVisuals.SetParent(candidateContainer, false);
        }

        #endregion
    }
}
