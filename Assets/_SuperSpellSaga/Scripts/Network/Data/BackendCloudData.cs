/*
 * Serializable record with id, name, creation time, area definition id and hard currency amount.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendCloudData
    {
        public string id;
        public string name;
        public long createdAt;
        public int areaDefinitionId;
        public int hardCurrency;
    }
}
