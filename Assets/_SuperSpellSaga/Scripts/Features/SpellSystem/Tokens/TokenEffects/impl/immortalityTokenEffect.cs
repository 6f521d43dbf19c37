/*
 * While attached, this registers the token's owner as immortal with the match damage model. It
 * tracks whether the owner's hitpoints have dropped to zero or below, firing EffectStarted on
 * entering that state and EffectFinished on leaving it. The token's lifetime update is disabled at
 * attach and enabled only once the owner first reaches zero or below. On a full detach it removes
 * the immortality and dispatches a killed check for the owner.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
    using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Models;
    using GameUtilities.Communication.Registries.impl;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class ImmortalityTokenEffect : ATokenEffect
    {
        private bool isInDeathState;

        protected override void AttachTo(TokenEntryAttachment token)
        {
            // The state is reset on each attach so that a reused instance starts out of the death
            // state.
            isInDeathState = false;
            token.DisableUpdate(this);
            UpdateImmortalState();

            GlobalContext.GetModel<IMatchDamageModel>()
                         .AddImmortality(token.Owner, this);
            GlobalContext.GetSignal<PlayerHitpointsChangedSignal>()
                         .AddListener(OnPlayerHitPointsChanged);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            if (!isCleanupOnly)
            {
                var owner = token.Owner;
                GlobalContext.GetModel<IMatchDamageModel>()
                             .RemoveImmortality(token.Owner, this);

                // The owner is captured before dispatch, and the killed check runs after
                // immortality is removed so it sees the owner as mortal.
                GlobalContext.GetSignal<PlayerCheckKilledSignal>().Dispatch(owner);
            }

            GlobalContext.GetSignal<PlayerHitpointsChangedSignal>()
                         .RemoveListener(OnPlayerHitPointsChanged);
            base.Detach(isCleanupOnly);
        }

        private void OnPlayerHitPointsChanged(SuperSpellPlayer player, ObscuredInt previousHitPoints,
            ObscuredInt newHitPoints)
        {
            if (player == token.Owner)
            {
                UpdateImmortalState();
            }
        }

        private void UpdateImmortalState()
        {
            // For example, hitpoints of 0 or -5 put the owner in the death state, while 1 does
            // not.
            var shouldBeInDeathState = (int)token.Owner.Hitpoints <= 0;
            // Once enabled, the lifetime update is never disabled again here, even if hitpoints
            // rise back above zero.
            if (shouldBeInDeathState && !token.UpdateLifeTime)
            {
                token.EnableUpdate(this);
            }


            // Events fire only when the state changes, not on every change to hitpoints.
            if (shouldBeInDeathState != isInDeathState)
            {
                isInDeathState = shouldBeInDeathState;

                if (shouldBeInDeathState)
                {
                    FireEvent(Helpers.ETokenEvents.EffectStarted);
                }
                else
                {
                    FireEvent(Helpers.ETokenEvents.EffectFinished);
                }
            }
        }
    }
}
