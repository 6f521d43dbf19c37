/*
 * Serialized emote catalogue for IEmoteDatabase, holding the authored emote list and a per-player
 * emote cap that defaults to 20.
 */
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Emotes.api;
using UnityEngine;

namespace _SuperSpellSaga.Scripts.Emotes.Emotes.impl
{
    [System.Serializable]
    public class EmoteDatabase : IEmoteDatabase
    {
        [SerializeField]
        private int maximalEmotesPerPlayer = 20;
        [SerializeField]
        private List<EmoteDefinition> emotes;
        
        public int MaximalEmotesPerPlayer => maximalEmotesPerPlayer;

        public List<EmoteDefinition> GetEmotes()
        {
            return emotes;
        }

        /// <summary>
        /// Linear search by Id that returns the first match, or null when none is found.
        /// </summary>
        public EmoteDefinition GetEmote(long id)
        {
            for (int i = 0; i < emotes.Count; i++)
            {
                if (emotes[i].Id == id)
                    return emotes[i];
            }

            return null;
        }
    }
}
