/*
 * Each time the token's owner receives XP, the token's creator earns the same amount and
 * EffectApplied fires, unless the creator is already at max level. A lock flag blocks re-entry, so
 * if EarnXp raises another XP signal that reaches this handler, the nested call returns at once.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
    using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
    using GameUtilities.Communication.Registries.impl;

    public class LinkChargeBarTokenEffect : ATokenEffect
    {
        private bool isTokenEffectLocked;

        protected override void AttachTo(TokenEntryAttachment token)
        {
            GlobalContext.GetSignal<PlayerReceivedXpSignal>()
                         .AddListener(OnPlayerReceivedXp);
            base.AttachTo(token);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            GlobalContext.GetSignal<PlayerReceivedXpSignal>()
                         .RemoveListener(OnPlayerReceivedXp);
            base.Detach(isCleanupOnly);
        }

        private void OnPlayerReceivedXp(PlayerXpVO data)
        {
            // The lock check comes first, so a nested call returns before any other check.
            if (isTokenEffectLocked)
            {
                return;
            }

            if (token == null)
            {
                return;
            }

            // XP gained by other players is ignored.
            if (data.Player == token.Owner)
            {
                isTokenEffectLocked = true;
                // A creator at max level gets no XP and no event fires, but the lock is still
                // released below.
                if (!token.Creator.HasMaxLevel)
                {
                    token.Creator.EarnXp(data.EarnedXpAmount);
                    FireEvent(Helpers.ETokenEvents.EffectApplied);
                }

                isTokenEffectLocked = false;
            }
        }
    }
}
