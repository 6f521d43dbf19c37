/*
 * Content attached to a grid entry, whose Type says spell, mana or token. It exposes base power,
 * mana type, a modifier map and a list of spell power modifiers, plus an interaction event
 * dispatcher. AttachTo and DetachFrom link it to an entry, and HasMetaInformation tests for a
 * given effect meta flag.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    public interface IGridEntryAttachment
    {
        EAttachmentTypes Type { get; }
        IGridEntry GridEntry  { get; }
        GridEntryInteractionEventDispatcher InteractionEventDispatcher { get; }


        ObscuredInt BasePower { get; }
        ManaDefinition ManaType { get; }
        EntryModifierMap ModifierMap { get; }
        List<ISpellPowerModifier> SpellPowerModifiers { get; }


        void AttachTo(IGridEntry entry);
        void DetachFrom(IGridEntry entry);

        bool HasMetaInformation(EEffectMetaInformation meta);
    }
}
