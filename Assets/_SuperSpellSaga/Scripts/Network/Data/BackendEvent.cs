/*
 * Serializable event record with id, status, type, remaining and upcoming time, month and a
 * result.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendEvent
    {
        public string id;
        public string eventStatus;
        public string eventType;
        public int timeLeft;
        public int timeUntil;
        public int month;
        public BackendEventResult result;
    }
}
