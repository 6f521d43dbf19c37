/*
 * Serializable cheat command name with its string parameters.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendCheatData
    {
        public string cheat;
        public string[] parameters;
    }
}
