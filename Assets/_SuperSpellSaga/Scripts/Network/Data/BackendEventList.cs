/*
 * Serializable list of events that ParseList turns into GameEvent objects, one per entry, in the
 * same order.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendEventList
    {
        public List<BackendEvent> value;

        public List<GameEvent> ParseList()
        {
            List<GameEvent> parsedList = new();
            // A null list yields an empty result instead of throwing.
            value?.ForEach(x =>
            {
                parsedList.Add(new GameEvent(x));
            });

            return parsedList;
        }
    }
}
