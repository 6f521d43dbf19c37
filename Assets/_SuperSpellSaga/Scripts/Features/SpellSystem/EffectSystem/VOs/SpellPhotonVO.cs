/*
 * Value object describing one spell cast: its caster, the turn it was cast, the turn it executes,
 * its power and a chain of 64-bit values. The nested Serializer writes these fields to binary in a
 * fixed order and reads them back into a new instance in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
	[Serializable]
	public class SpellPhotonVO
	{
		public class Serializer : ISerializer<SpellPhotonVO>
		{
			private readonly ISerializer<PlayerId> playerIdSerializer = new PlayerId.Serializer();

			/// <summary>
			/// Turns and power are written as 32-bit ints to match the ReadInt32 calls in
			/// Deserialize. The chain is preceded by its count.
			/// </summary>
			public void Serialize(BinaryWriter writer, SpellPhotonVO value)
			{
				playerIdSerializer.Serialize(writer, value.CasterId);
				writer.Write(value.CastTurn);
				writer.Write(value.ExecutionTurn);
				writer.Write(value.Power);
				writer.Write(value.SpellChain.Count);
				foreach (ObscuredLong item in value.SpellChain)
				{
					writer.Write(item);
				}
			}

			public SpellPhotonVO Deserialize(BinaryReader reader)
			{
				SpellPhotonVO spellPhotonVO = new SpellPhotonVO();
				spellPhotonVO.CasterId = playerIdSerializer.Deserialize(reader);
				spellPhotonVO.CastTurn = reader.ReadInt32();
				spellPhotonVO.ExecutionTurn = reader.ReadInt32();
				spellPhotonVO.Power = reader.ReadInt32();
				// The count read here bounds the loop. Each entry is read as a 64-bit value,
				// matching the long written for each chain item.
				int num = reader.ReadInt32();
				for (int i = 0; i < num; i++)
				{
					spellPhotonVO.SpellChain.Add(reader.ReadInt64());
				}
				return spellPhotonVO;
			}
		}

		public PlayerId CasterId;

		public ObscuredInt CastTurn;

		public ObscuredInt ExecutionTurn;

		public ObscuredInt Power;

		/// <summary>
		/// Initialized at declaration so both constructors start with an empty, non-null chain that
		/// Deserialize appends to.
		/// </summary>
		public List<ObscuredLong> SpellChain = new List<ObscuredLong>();

		public SpellPhotonVO(PlayerId casterId, ObscuredInt castTurn, ObscuredInt executionTurn, ObscuredInt power)
		{
			CasterId = casterId;
			CastTurn = castTurn;
			ExecutionTurn = executionTurn;
			Power = power;
		}

		/// <summary>
		/// Used by Deserialize, which fills in the fields after construction.
		/// </summary>
		public SpellPhotonVO()
		{
		}
	}
}
