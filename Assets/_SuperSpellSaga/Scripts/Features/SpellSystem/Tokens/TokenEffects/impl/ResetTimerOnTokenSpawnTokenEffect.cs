/*
 * Resets this token's timer whenever a token entry spawns on a grid. It reacts either to any token
 * or only to tokens with one given definition Id. The listener is added after base.AttachTo and
 * removed before base.Detach.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    public class ResetTimerOnTokenSpawnTokenEffect : ATokenEffect
    {
        /// <summary>
        /// When null, every spawned token triggers the reset. Otherwise only spawned tokens whose
        /// definition Id matches this one do.
        /// </summary>
        private readonly Tokens.Definitions.TokenDefinition resetTokenDefinition;

        public ResetTimerOnTokenSpawnTokenEffect(Tokens.Definitions.TokenDefinition resetTokenDefinition)
        {
            this.resetTokenDefinition = resetTokenDefinition;
        }

        protected override void AttachTo(TokenEntryAttachment token)
        {
            base.AttachTo(token);
            GlobalContext.GetSignal<Features.GridSystem.Signals.GridEntrySpawnedSignal>()
                .AddListener(OnEntrySpawned);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            GlobalContext.GetSignal<Features.GridSystem.Signals.GridEntrySpawnedSignal>()
                .RemoveListener(OnEntrySpawned);
            base.Detach(isCleanupOnly);
        }

        /// <summary>
        /// The player argument is not checked, so a spawn triggers the reset no matter which player
        /// it belongs to.
        /// </summary>
        private void OnEntrySpawned(SuperSpellPlayer player, IGridEntry entry)
        {
            // Returns early while the effect is not bound to a token, or when the spawned entry is
            // null.
            if (token == null || entry == null)
            {
                return;
            }

            var tokenAttachment = entry.Attachment as TokenEntryAttachment;
            if (tokenAttachment != null)
            {
                if (resetTokenDefinition == null || tokenAttachment.Definition.Id == resetTokenDefinition.Id)
                {
                    GlobalContext.GetSignal<Tokens.Signals.ResetTokenTimerSignal>().Dispatch(token);
                }
            }
        }
    }
}
