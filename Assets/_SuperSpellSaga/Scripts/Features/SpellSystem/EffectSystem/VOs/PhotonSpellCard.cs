/*
 * Represents one spell card by its id and level, with a binary serializer that stores only those
 * two ints. On read, the SpellDefinition is not taken from the stream but looked up by CardId in
 * the SpellDatabaseService from GlobalContext, so deserializing depends on that service being
 * available.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [Serializable]
    public class PhotonSpellCard : ISpellCard
    {
        public SpellDefinition SpellDefinition { get; internal set; }

        public ObscuredInt CardId { get; set; }
        public ObscuredInt Level { get; set; }

        /// <summary>
        /// Cards are equal when their spell definitions share an Id, whatever their CardId or
        /// Level; a null other or null SpellDefinition throws NullReferenceException.
        /// </summary>
        public bool Equals(ISpellCard other)
        {
            return SpellDefinition.Id == other.SpellDefinition.Id;
        }

        public class Serializer : ISerializer<PhotonSpellCard>
		{
			public void Serialize(System.IO.BinaryWriter writer, PhotonSpellCard value)
			{
				writer.Write(value.CardId);
                writer.Write(value.Level);
			}

			public PhotonSpellCard Deserialize(System.IO.BinaryReader reader)
			{
				var card = new PhotonSpellCard
				{
					CardId = reader.ReadInt32(),
					Level = reader.ReadInt32()
				};

                card.SpellDefinition = GlobalContext.GetService<SpellDatabaseService>().GetSpell(card.CardId);

				return card;
			}
		}
    }
}
