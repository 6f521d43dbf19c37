/*
 * Adds a fixed multiplier to a grid entry's spell power while this modifier is attached. The
 * constructor builds one spell power modifier object, AttachTo adds it to the entry's
 * SpellPowerModifiers and DetachFrom removes it again. Detaching only works because both calls use
 * that same object.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Modifiers
{
    public class SpellPowerModifierGridEntryModifier : AGridEntryModifier
    {
        public ObscuredFloat Multiplier { get; private set; }
        private readonly ISpellPowerModifier modifier;


        public SpellPowerModifierGridEntryModifier(ObscuredInt modifierId, IVisualizerFactory visualizerFactory, ObscuredInt multiplier) : base(modifierId, visualizerFactory)
        {
            // The obscured int is read as a plain int and stored in the float property, so
            // Multiplier never has a fractional part.
            Multiplier = (int)multiplier;
            modifier = new MultiplierSpellPowerModifier(multiplier, 1, -1, null);
        }

        public override void AttachTo(IGridEntryAttachment entry)
        {
            base.AttachTo(entry);
            entry.SpellPowerModifiers.Add(modifier);
        }

        public override void DetachFrom(IGridEntryAttachment entry)
        {
            base.DetachFrom(entry);
            // Remove looks for the object that AttachTo added, so this field must keep the same
            // object for the life of the instance.
            entry.SpellPowerModifiers.Remove(modifier);
        }
    }
}
