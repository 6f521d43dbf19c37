/*
 * Abstract factory for spell power modifiers. The non-generic base lets callers hold definitions
 * of mixed modifier types in one collection and still ask each one for a modifier and its concrete
 * type. The generic subclass implements both: GetModifier forwards to CreateModifier, and
 * GetModifierType reports typeof(T).
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellPowerModifier
{
    public abstract class ASpellPowerModifierDefinition : ADefinition
    {
        /// <summary>
        /// Builds a new modifier bound to the given spell entry.
        /// </summary>
        public abstract ISpellPowerModifier GetModifier(SpellEntryAttachment spellEntryAttachment);

        public abstract Type GetModifierType();
    }

    /// <summary>
    /// Subclasses implement only CreateModifier. The generic parameter fixes both the return type
    /// and the type that GetModifierType reports.
    /// </summary>
    public abstract class ASpellPowerModifierDefinition<T> : ASpellPowerModifierDefinition where T : ISpellPowerModifier
    {
        public override ISpellPowerModifier GetModifier(SpellEntryAttachment spellEntryAttachment)
        {
            return CreateModifier(spellEntryAttachment);
        }

        public override Type GetModifierType()
        {
            return typeof(T);
        }

        protected abstract T CreateModifier(SpellEntryAttachment spellEntryAttachment);
    }
}
