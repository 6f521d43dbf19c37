/*
 * Token entry visualizer that swaps in candidate visuals from the token definition's match
 * definition when an attachment is set. It binds the token card visualizer to the attachment when
 * the entry spawns, and clears that card, detaching its event visuals and audio, when the entry is
 * destroyed.
 */
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.View;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
    public class TokenEntryVisualizer : LocalGridEntryVisualizer<TokenEntryAttachment>
    {
        #region Inspector Variables

        [SerializeField]
        private TokenCardVisualizer visualizer;
        [SerializeField]
        private Transform candidateContainer;

        #endregion

        #region Private Variables

        private Transform candidateVisuals;

        #endregion

        #region Set

        protected override void SetAttachment(TokenEntryAttachment attachment)
        {
            base.SetAttachment(attachment);

            // Returns the previous candidate object first, so reassigning does not leave an extra
            // one under the container.
            if (candidateVisuals)
            {
                PrefabPool.Pool(candidateVisuals);
            }
            candidateVisuals = PrefabPool.Get(attachment.Definition.MatchDefinition.CandidateVisuals);
            candidateVisuals.SetParent(candidateContainer, false);
        }

        #endregion

        #region On Event

        protected override void OnEntrySpawn(GridEntrySpawnEventVO eventVo)
        {
            base.OnEntrySpawn(eventVo);

            // The card is bound at spawn rather than in SetAttachment, so its event visuals and
            // audio attach only at spawn time.
            visualizer.SetToken(Attachment);
        }

        protected override void OnEntryDestroy(GridEntryDestroyEventVO eventVo)
        {
            base.OnEntryDestroy(eventVo);

            // Detaches the card's event listeners so they stop reacting to this attachment.
            visualizer.ClearToken();
        }

        #endregion
    }
}
