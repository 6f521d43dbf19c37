/*
 * Writes clan info as a boolean flag followed, only when true, by the name string and the icon.
 * Deserialize mirrors this layout: it builds a ClanInfo when the flag is set and otherwise returns
 * the shared NoClanInfo instance.
 */
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class ClanInfoSerializer : ISerializer<IClanInfo>
    {
        private readonly ISerializer<ClanIcon> iconSerializer;

        public ClanInfoSerializer()
        {
            this.iconSerializer = new ClanIcon.Serializer();
        }

        public void Serialize(BinaryWriter writer, IClanInfo value)
        {
            writer.Write(value.HasClan);
            
            if (value.HasClan)
            {
                writer.Write(value.Name);
                iconSerializer.Serialize(writer, value.Icon);
            }
        }

        public IClanInfo Deserialize(BinaryReader reader)
        {
            // The flag decides whether a name and an icon follow, so this layout must match
            // Serialize exactly.
            if (reader.ReadBoolean())
            {
                ClanInfo info = new ClanInfo()
                {
                    HasClan = true,
                    Name = reader.ReadString(),
                };
                info.Icon.CopyFrom(iconSerializer.Deserialize(reader));

                return info;
            }

            // Every clanless result shares this single instance.
            return NoClanInfo.Instance;
        }
    }

    public class NoClanInfo : IClanInfo
    {
        public static readonly IClanInfo Instance = new NoClanInfo();

        public bool HasClan { get { return false; } }
        public string Name { get { return string.Empty; } }
        /// <summary>
        /// The icon is null here, so callers must check HasClan before reading Icon.
        /// </summary>
        public ClanIcon Icon { get { return null; } }

        private NoClanInfo()
        {
        }
    }
}
