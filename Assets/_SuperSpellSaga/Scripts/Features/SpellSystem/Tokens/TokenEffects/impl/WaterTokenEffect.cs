/*
 * Lets a token's timer run only while its entry sits in the bottom row. It re-checks the position
 * on attach and on every grid update, enabling or disabling the token's update with a private
 * anchor object.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    /// <summary>
    /// Updates timer based on position
    /// </summary>
    public class WaterTokenEffect : ATokenEffect
    {
        /// <summary>
        /// This effect's own key for holding the token's update off, so other holders are left
        /// alone.
        /// </summary>
        private readonly object timerAnchor = new object();

        protected override void AttachTo(TokenEntryAttachment token)
        {
            base.AttachTo(token);

            GlobalContext.GetSignal<UpdateGridsSignal>().AddListener(UpdateTimerStatus);

            // Checks right away so the timer state matches the starting position before the first
            // grid update.
            UpdateTimerStatus();
        }

        protected override void Detach(bool isCleanupOnly)
        {
            base.Detach(isCleanupOnly);

            GlobalContext.GetSignal<UpdateGridsSignal>().RemoveListener(UpdateTimerStatus);
        }

        private void UpdateTimerStatus()
        {
            if (token == null)
            {
                //detached somehow?
                return;
            }
            
            //in bottom row
            if (token.GridEntry.Coordinates.Y == 0)
            {
                // Row 0 releases this effect's hold, so the timer can run.
                token.EnableUpdate(timerAnchor);
            }
            else //no longer in bottom row
            {
                // Any other row applies the hold again, so the timer pauses until the entry
                // returns to the bottom row.
                token.DisableUpdate(timerAnchor);
            }
        }
    }
}
