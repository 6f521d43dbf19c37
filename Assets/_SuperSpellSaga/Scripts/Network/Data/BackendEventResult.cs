using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    /// <summary>
    /// The winning name and score of an event.
    /// </summary>
    [Serializable]
    public class BackendEventResult
    {
        public string winnerName;
        public int winnerScore;
    }
}
