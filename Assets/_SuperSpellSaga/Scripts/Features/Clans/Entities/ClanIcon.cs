using System;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using UnityEngine;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Entities
{
    /// <summary>
    /// A clan banner: emblem, gem, icon and colour gradient, each an id into the clan icon database.
    /// -1 means the part is not set, as in the backend form.
    /// </summary>
    [Serializable]
    public class ClanIcon
    {
        [SerializeField] private int emblemId = -1;
        [SerializeField] private int gemId = -1;
        [SerializeField] private int iconId = -1;
        [SerializeField] private int gradientId = -1;

        public int EmblemId
        {
            get { return emblemId; }
            set { emblemId = value; }
        }

        public int GemId
        {
            get { return gemId; }
            set { gemId = value; }
        }

        public int IconId
        {
            get { return iconId; }
            set { iconId = value; }
        }

        public int GradientId
        {
            get { return gradientId; }
            set { gradientId = value; }
        }

        /// <summary>
        /// Copies the values, so later changes to the source do not reach this icon. A null source
        /// leaves the icon unchanged.
        /// </summary>
        public void CopyFrom(ClanIcon source)
        {
            if (source == null)
            {
                return;
            }

            emblemId = source.emblemId;
            gemId = source.gemId;
            iconId = source.iconId;
            gradientId = source.gradientId;
        }

        /// <summary>
        /// A null backend icon leaves the icon unchanged.
        /// </summary>
        public void Update(BackendClanIcon data)
        {
            if (data == null)
            {
                return;
            }

            emblemId = data.emblemId;
            gemId = data.gemId;
            iconId = data.iconId;
            gradientId = data.gradientId;
        }

        public BackendClanIcon ToBackend()
        {
            return new BackendClanIcon
            {
                emblemId = emblemId,
                gemId = gemId,
                iconId = iconId,
                gradientId = gradientId
            };
        }

        public class Serializer : ISerializer<ClanIcon>
        {
            public void Serialize(BinaryWriter writer, ClanIcon value)
            {
                writer.Write(value.emblemId);
                writer.Write(value.gemId);
                writer.Write(value.iconId);
                writer.Write(value.gradientId);
            }

            public ClanIcon Deserialize(BinaryReader reader)
            {
                // The fields are read in the order they were written.
                return new ClanIcon
                {
                    emblemId = reader.ReadInt32(),
                    gemId = reader.ReadInt32(),
                    iconId = reader.ReadInt32(),
                    gradientId = reader.ReadInt32()
                };
            }
        }
    }
}
