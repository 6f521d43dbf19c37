/*
 * Holds a token's update off while a token with the same definition Id sits in an adjacent grid
 * cell. On each periodic tick from TickingTokenEffect, it scans the adjacent cells of the owner's
 * grid. On gaining such a neighbour it fires EffectStarted, disables the token's update, and
 * resets its timer if some lifetime has already elapsed. On losing the neighbour it fires
 * EffectFinished and re-enables the update. isActive ensures each transition happens once per
 * change rather than on every tick.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    public class ResetTimerAdjacentDuplicateTokenEffect : TickingTokenEffect
    {
        private readonly GridSystem.GridHelpers.IGridCoordinateSelector selector;
        /// <summary>
        /// True from EffectStarted until EffectFinished, which is the span during which this effect
        /// has the token's update disabled.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// Private key passed to both DisableUpdate and EnableUpdate, so this effect's enable pairs
        /// with its own disable.
        /// </summary>
        private readonly object timerAnchor = new object();

        public ResetTimerAdjacentDuplicateTokenEffect(ObscuredInt tickCount) : base(tickCount)
        {
            selector = new GridSystem.GridEntrySelectors.impl.AdjacentGridCoordinateSelector();
        }

        protected override void Tick()
        {
            if (token != null)
            {
                bool hasAdjacentToken = false;
                var grid = GlobalContext.GetModel<GridSystem.Models.IGridModel>().GetGrid(token.Owner);
                var adjacentCoordinates = new List<Tutorial.GridCoordinates>();
                selector.AddToSelection(grid, token.GridEntry.Coordinates, adjacentCoordinates);

                foreach (var coords in adjacentCoordinates)
                {
                    var entry = grid.GetEntry(coords);

                    if (entry != null)
                    {
                        var tokenAttachment = entry.Attachment as GridSystem.Scrolls.impl.TokenEntryAttachment;

                        if (tokenAttachment != null)
                        {
                            if (tokenAttachment.Definition.Id == token.Definition.Id)
                            {
                                hasAdjacentToken = true;
                            }
                        }
                    }

                    // Scanning stops at the first matching neighbour, since one is enough.
                    if (hasAdjacentToken)
                    {
                        break;
                    }
                }

                if (hasAdjacentToken)
                {
                    if (isActive == false)
                    {
                        isActive = true;
                        FireEvent(Tokens.Helpers.ETokenEvents.EffectStarted);
                        token.DisableUpdate(timerAnchor);

                        // The reset is dispatched only when time has elapsed. With 80 of 100 ticks
                        // remaining a reset is dispatched; with 100 of 100 none is.
                        if (token.RemainingLifeTimeTicks < token.TotalLifeTimeTicks)
                        {
                            GlobalContext.GetSignal<Tokens.Signals.ResetTokenTimerSignal>().Dispatch(token);
                        }
                    }
                }
                else if (isActive)
                {
                    isActive = false;
                    FireEvent(Tokens.Helpers.ETokenEvents.EffectFinished);
                    token.EnableUpdate(timerAnchor);
                }
            }
            // The base Tick is empty. EffectApplied is fired by the base class's interval handler
            // after this method returns.
            base.Tick();
        }
    }
}
