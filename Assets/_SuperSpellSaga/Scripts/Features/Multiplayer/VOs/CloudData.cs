/*
 * Copies backend cloud save fields into properties, converting the creation timestamp from
 * milliseconds to a DateTime.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Network.Data;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class CloudData
    {
        public string UserId { get; set; }

        public string Name { get; set; }

        public DateTime CreationDate { get; set; }

        public int HardCurrency { get; set; }

        public int AreaId { get; set; }

        public void Parse(BackendCloudData data)
        {
            UserId = data.id;
            Name = data.name;
            CreationDate = DateTimeUtility.MillisToDateTime(data.createdAt);
            HardCurrency = data.hardCurrency;
            AreaId = data.areaDefinitionId;
        }
    }
}
