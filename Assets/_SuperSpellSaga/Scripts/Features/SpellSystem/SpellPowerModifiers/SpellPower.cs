/*
 * Holds a spell's integer power together with a record of every modifier applied to it. Each
 * record stores the modifier, a mode and an entry index, so later code can ask whether a modifier
 * type has touched this power, either anywhere or for one mode and entry. Recording a modifier
 * never changes Power; callers write Power themselves. Implicit conversions let the object be
 * passed wherever an int or ObscuredInt is expected.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers
{
	public class SpellPower
	{
		/// <summary>
		/// Immutable record of one applied modifier; its readonly fields let copies of SpellPower
		/// share entries without either side changing them.
		/// </summary>
		private class ModifierEntry
		{
			public readonly ESpellPowerModifierModes Mode;
			public readonly int EntryIndex;
			public readonly ISpellPowerModifier Modifier;

			public ModifierEntry(ESpellPowerModifierModes mode, int entryIndex, ISpellPowerModifier modifier)
			{
				Mode = mode;
				EntryIndex = entryIndex;
				Modifier = modifier;
			}
		}
		
		public int Power;
		
		private readonly List<ModifierEntry> modifiers;

		public static implicit operator int(SpellPower spellPower)
		{
			return spellPower.Power;
		}

		public static implicit operator ObscuredInt(SpellPower spellPower)
		{
			return spellPower.Power;
		}
		
		public SpellPower(int power)
		{
			modifiers = new List<ModifierEntry>();
			Power = power;
		}

		/// <summary>
		/// Builds a new list from the source's entries, so modifiers added to the copy do not
		/// appear in the source, and the reverse.
		/// </summary>
		public SpellPower(SpellPower source)
		{
			Power = source.Power;
			modifiers = new List<ModifierEntry>(source.modifiers);
		}

		public void AddModifier(ESpellPowerModifierModes mode, ISpellPowerModifier modifier, int entryIndex)
		{
			var modifierEntry = new ModifierEntry(mode, entryIndex, modifier);
			modifiers.Add(modifierEntry);	
		}
		
		/// <summary>
		/// Ignores mode and entry index, and IsInstanceOfType also matches subclasses and
		/// implementers of modifierType.
		/// </summary>
		public bool HasBeenModifiedBy(Type modifierType)
		{
			foreach (var modifierEntry in modifiers)
			{
				if (modifierType.IsInstanceOfType(modifierEntry.Modifier))
				{
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Looks only at entries recorded with entry index -1 for the given mode.
		/// </summary>
		public bool HasBeenModifiedByPlayer(ESpellPowerModifierModes mode, Type modifierType)
		{
			return HasBeenModifiedByEntry(mode, -1, modifierType);
		}
		
		/// <summary>
		/// An entry counts only if mode, entry index and modifier type all match; the search stops
		/// at the first such entry.
		/// </summary>
		public bool HasBeenModifiedByEntry(ESpellPowerModifierModes mode, int entryIndex, Type modifierType)
		{
			foreach (var modifierEntry in modifiers)
			{
				if (modifierEntry.Mode != mode)
				{
					continue;
				}

				if (modifierEntry.EntryIndex != entryIndex)
				{
					continue;
				}

				if (modifierType.IsInstanceOfType(modifierEntry.Modifier))
				{
					return true;
				}
			}

			return false;
		}
	}
}
