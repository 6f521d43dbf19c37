/*
 * Holds the state shared by entry attachments: the mana type fixed at construction, a modifier map
 * built around the attachment itself, a list of power modifiers, and an interaction event
 * dispatcher. AttachTo and DetachFrom record and clear the owning entry, and detaching also calls
 * ClearListeners on the dispatcher.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl
{
    /// <summary>
    /// Base class to attach to grid entries, which implements basic properties and functions.
    /// Includes the <see cref="EntryModifierMap"/> and the list of <see cref="ISpellPowerModifier"/>s.
    /// </summary>
    public abstract class AGridEntryAttachment : IGridEntryAttachment
    {
        public abstract EAttachmentTypes Type { get; }
        public IGridEntry GridEntry { get; private set; }
        /// <summary>
        /// Subclasses that do not override this report a base power of zero.
        /// </summary>
        public virtual ObscuredInt BasePower { get { return 0; } }
        public ManaDefinition ManaType { get; private set; }
        public EntryModifierMap ModifierMap { get; private set; }
        public List<ISpellPowerModifier> SpellPowerModifiers { get; private set; }
        public GridEntryInteractionEventDispatcher InteractionEventDispatcher { get; private set; }

        protected AGridEntryAttachment(ManaDefinition manaType)
        {
            ManaType = manaType;
            // The map receives this before any subclass constructor has run, so anything it reads
            // from the attachment at that point sees an unfinished subclass.
            ModifierMap = new EntryModifierMap(this);
            SpellPowerModifiers = new List<ISpellPowerModifier>();
            InteractionEventDispatcher = new GridEntryInteractionEventDispatcher();
        }

        public virtual void AttachTo(IGridEntry entry)
        {
            GridEntry = entry;
        }
        
        public virtual void DetachFrom(IGridEntry entry)
        {
            // The entry argument is not compared with GridEntry; whatever entry was attached is
            // cleared.
            GridEntry = null;
            InteractionEventDispatcher.ClearListeners();
        }

        public abstract bool HasMetaInformation(EEffectMetaInformation meta);
    }
}
