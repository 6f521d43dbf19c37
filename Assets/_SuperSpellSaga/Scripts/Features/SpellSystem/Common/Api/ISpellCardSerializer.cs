/*
 * Stores a spell card as two 32-bit integers, definition id then level, and rebuilds it by reading
 * them back in that same order and fetching the definition by id from the global spell database.
 */
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api
{
	public class ISpellCardSerializer : ISerializer<ISpellCard>
	{
		public void Serialize(BinaryWriter writer, ISpellCard value)
		{
			writer.Write((int) value.SpellDefinition.Id);
			writer.Write((int) value.Level);
		}

		public ISpellCard Deserialize(BinaryReader reader)
		{
			int spellDefinitionId = reader.ReadInt32();

			int spellDefinitionLevel = reader.ReadInt32();
			
			// The definition itself is never written, only its id, so the spell database service
			// has to be available in the global context when reading.
			SpellDefinition spellDefinition = GlobalContext.GetService<SpellDatabaseService>().GetSpell((ObscuredInt)spellDefinitionId);
			return new SimpleSpellCard(spellDefinitionLevel, spellDefinition);
		}
	}
}
