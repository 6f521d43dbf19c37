/*
 * Serializable wrapper holding a list of clans in one field named value.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendClanList
    {
        public List<BackendClan> value;
    }
}
