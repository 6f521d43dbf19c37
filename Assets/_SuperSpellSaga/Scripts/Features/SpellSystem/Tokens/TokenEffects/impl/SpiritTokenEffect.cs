/*
 * Gives the token's owner a spell power bonus that grows with the number of adjacent tokens
 * sharing this token's definition Id. The count is taken on attach and again on each grid-update
 * signal. When the level-scaled bonus changes, the old modifier is removed and a new fixed
 * modifier is dispatched. currentModifier is the only state kept: it holds the modifier currently
 * granted, or null when there is none. EffectStarted and EffectFinished mark the bonus turning on
 * and off, and EffectApplied marks an owner's chain locking in while a bonus is active.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    public class SpiritTokenEffect : ATokenEffect
    {
        private readonly ObscuredInt power;
        /// <summary>
        /// Null whenever no bonus is granted; GetCurrentSpiritPower then reports 0.
        /// </summary>
        private SpellSystem.SpellPowerModifiers.impl.FixedTokenSpellPowerModifier currentModifier;

        public SpiritTokenEffect(ObscuredInt power)
        {
            this.power = power;
        }

        protected override void AttachTo(Features.GridSystem.Scrolls.impl.TokenEntryAttachment token)
        {
            GlobalContext.GetSignal<Features.GridSystem.Signals.UpdateGridsSignal>()
                .AddListener(UpdateModifier);
            GlobalContext.GetSignal<Features.MatchInputSystem.Signals.SpellChainLockedInSignal>().AddListener(OnSpellChainLockedIn);
            base.AttachTo(token);
            // Called after base.AttachTo because UpdateModifier does nothing while token is null.
            UpdateModifier();
        }

        protected override void Detach(bool isCleanupOnly)
        {
            // A cleanup-only detach skips the remove signal for the modifier that is still
            // granted.
            if (isCleanupOnly == false)
            {
                RemoveCurrentModifier();
            }
            GlobalContext.GetSignal<Features.GridSystem.Signals.UpdateGridsSignal>()
                .RemoveListener(UpdateModifier);
            GlobalContext.GetSignal<Features.MatchInputSystem.Signals.SpellChainLockedInSignal>().RemoveListener(OnSpellChainLockedIn);
            base.Detach(isCleanupOnly);
        }

        private ObscuredInt GetCurrentSpiritPower()
        {
            if (currentModifier == null)
            {
                return 0;
            }
            return currentModifier.Modifier;
        }

        private void UpdateModifier()
        {
            if (token != null)
            {
                var adjacentTokenCount = 0;
                var grid = GlobalContext.GetModel<GridSystem.Models.IGridModel>().GetGrid(token.Owner);
                var adjacentCoordinates = new System.Collections.Generic.List<Tutorial.GridCoordinates>();
                var selector = new Features.GridSystem.GridEntrySelectors.impl.AdjacentGridCoordinateSelector();
                selector.AddToSelection(grid, token.GridEntry.Coordinates, adjacentCoordinates);

                foreach (var coords in adjacentCoordinates)
                {
                    var entry = grid.GetEntry(coords);

                    if (entry != null)
                    {
                        var tokenAttachment = entry.Attachment as Features.GridSystem.Scrolls.impl.TokenEntryAttachment;

                        if (tokenAttachment != null)
                        {
                            if (tokenAttachment.Definition.Id == token.Definition.Id)
                            {
                                ++adjacentTokenCount;
                            }
                        }
                    }
                }

                var oldPower = GetCurrentSpiritPower();
                // For example, power 3 with two matching neighbours passes 6 to GetCalculatedPower
                // with the token's level. With no matching neighbours it passes 0.
                var newPower = SpellDefinition.GetCalculatedPower(token.TokenLevel, (ObscuredInt)(power * adjacentTokenCount));

                // The modifier is replaced rather than edited: the old one is removed, then a new
                // one is built for the new value. This effect therefore holds at most one granted
                // modifier at a time.
                if (newPower != oldPower)
                {
                    RemoveCurrentModifier();

                    if (newPower > 0)
                    {
                        this.currentModifier = new SpellSystem.SpellPowerModifiers.impl.FixedTokenSpellPowerModifier(newPower);
                        GlobalContext.GetSignal<SpellSystem.Common.Signals.AddSpellPowerModifierSignal>()
                            .Dispatch(token.Owner, currentModifier);

                        // EffectStarted fires only when going from no bonus to a bonus. A change
                        // between two positive values swaps the modifier silently.
                        if (oldPower == 0)
                        {
                            FireEvent(Features.SpellSystem.Tokens.Helpers.ETokenEvents.EffectStarted);
                        }
                    }
                    else if (oldPower > 0)
                    {
                        // The new value is zero or below and the previous one was positive, so the
                        // bonus has ended and no modifier replaces the one removed above.
                        FireEvent(Features.SpellSystem.Tokens.Helpers.ETokenEvents.EffectFinished);
                    }
                }
            }
        }

        private void RemoveCurrentModifier()
        {
            if (currentModifier != null)
            {
                GlobalContext.GetSignal<SpellSystem.Common.Signals.RemoveSpellPowerModifierSignal>()
                    .Dispatch(token.Owner, currentModifier);
                // Clearing the field makes GetCurrentSpiritPower report 0 until a new modifier is
                // granted.
                currentModifier = null;
            }
        }

        private void OnSpellChainLockedIn(MatchInputSystem.VOs.ISpellChain spellChain)
        {
            if (spellChain.Owner == token.Owner)
            {
                // EffectApplied fires only while a bonus is currently granted.
                if (GetCurrentSpiritPower() > 0)
                {
                    FireEvent(Features.SpellSystem.Tokens.Helpers.ETokenEvents.EffectApplied);
                }
            }
        }
    }
}
