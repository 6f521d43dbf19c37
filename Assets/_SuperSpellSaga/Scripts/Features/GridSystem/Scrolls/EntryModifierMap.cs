/*
 * Holds the set of modifiers on one grid entry attachment and announces changes through three
 * signals. Add and remove only act when the set actually changes. The modifier's attach or detach
 * hook runs first, then the specific added or removed signal, then the general updated signal, so
 * the hook's effects are in place before any listener runs. Queries match either by runtime type
 * or by modifier id. Both GetModifiers overloads clear the caller's list before filling it.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    using System;
    using System.Collections.Generic;
    using CodeStage.AntiCheat.ObscuredTypes;
    using UnityUtilities.Communication.Signals.api;
    using UnityUtilities.Communication.Signals.impl;

    public class EntryModifierMap
    {
        public IGridEntryAttachment Owner { get; private set; }
        private readonly Signal modifierUpdatedSignal;
        public ISignal ModifierUpdatedSignal { get { return modifierUpdatedSignal; } }
        private readonly Signal<IGridEntryModifier> modifierAddedSignal;
        public ISignal<IGridEntryModifier> ModifierAddedSignal { get { return modifierAddedSignal; } }
        private readonly Signal<IGridEntryModifier> modifierRemovedSignal;
        public ISignal<IGridEntryModifier> ModifierRemovedSignal { get { return modifierRemovedSignal; } }

        /// <summary>
        /// Because this is a set, a duplicate add is ignored. Distinct modifiers that share an id
        /// are still kept separately.
        /// </summary>
        private readonly HashSet<IGridEntryModifier> modifiers;

        public EntryModifierMap(IGridEntryAttachment owner)
        {
            Owner = owner;
            modifierUpdatedSignal = new Signal();
            modifierAddedSignal = new Signal<IGridEntryModifier>();
            modifierRemovedSignal = new Signal<IGridEntryModifier>();
            modifiers = new HashSet<IGridEntryModifier>();
        }

        public void AddModifier(IGridEntryModifier modifier)
        {
            // A duplicate add makes Add return false, so no hook or signal fires.
            if (modifiers.Add(modifier))
            {
                modifier.AttachTo(Owner);
                modifierAddedSignal.Dispatch(modifier);
                modifierUpdatedSignal.Dispatch();
            }
        }

        public void RemoveModifier(IGridEntryModifier modifier)
        {
            // Removing a modifier that is not present does nothing. The removed signal fires after
            // the set has already changed, so GetModifierCount inside a listener no longer counts
            // this modifier.
            if (modifiers.Remove(modifier))
            {
                modifier.DetachFrom(Owner);
                modifierRemovedSignal.Dispatch(modifier);
                modifierUpdatedSignal.Dispatch();
            }
        }

        public bool HasModifier<T>() where T : IGridEntryModifier
        {
            return HasModifier(typeof(T));
        }

        public bool HasModifier(Type modifierType)
        {
            foreach (var modifier in modifiers)
            {
                // IsInstanceOfType also matches subclasses and interface implementers, so
                // HasModifier<AGridEntryModifier>() is true for any modifier derived from that
                // class.
                if (modifierType.IsInstanceOfType(modifier))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts by id, not by instance: two distinct modifiers with id 5 give a count of 2.
        /// EntryModifierVisualsController drops the visuals for an id only when this count reaches
        /// 0.
        /// </summary>
        public ObscuredInt GetModifierCount(ObscuredInt modifierId)
        {
            var count = (ObscuredInt)0;

            foreach (var modifier in modifiers)
            {
                if (modifier.ModifierId == modifierId)
                {
                    ++count;
                }
            }

            return count;
        }

        /// <summary>
        /// The caller owns the list; it is cleared first, so earlier contents are never kept.
        /// </summary>
        public void GetModifiers<T>(List<T> container) where T : IGridEntryModifier
        {
            container.Clear();
            var modifierType = typeof(T);
            foreach (var modifier in modifiers)
            {
                if (modifierType.IsInstanceOfType(modifier))
                {
                    container.Add((T)modifier);
                }
            }
        }

        public void GetModifiers(List<IGridEntryModifier> container)
        {
            container.Clear();
            container.AddRange(modifiers);
        }
    }
}
