/*
 * Keeps one Emote for each definition and fills in unlock and slot state from two id lists. It
 * also lets the player equip an unlocked emote into one of a fixed number of slots. SetData
 * rebuilds the state from data on every emote. SelectEmote changes a single slot locally and then
 * sends a SelectEmoteRequest. GetEmoteOfSlot and GetSelectedEmotes read the slot numbers that
 * those two methods write.
 */
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Emotes;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class EmoteStorage
    {
        /// <summary>
        /// Valid slots run from 0 to 4; SelectEmote rejects anything outside that range.
        /// </summary>
        private const int emoteSlotCount = 5;
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(EmoteStorage));
        private readonly List<Emote> emotes;

        public static int EmoteSlotCount => emoteSlotCount;

        public EmoteStorage(List<EmoteDefinition> emoteDefinitions)
        {
            emotes = new List<Emote>(emoteDefinitions.Count);

            foreach (EmoteDefinition emoteDefinition in emoteDefinitions)
            {
                emotes.Add(new Emote(emoteDefinition));
            }
        }

        /// <summary>
        /// An emote's slot is its index in selectedEmoteIds. With selected ids [7, 3], emote 7 gets
        /// slot 0, emote 3 gets slot 1, and every emote missing from the list gets -1. Ids in
        /// either list that match no definition are ignored.
        /// </summary>
        public void SetData(List<int> unlockedEmoteIds, List<int> selectedEmoteIds)
        {
            foreach (Emote emote in emotes)
            {
                var isUnlocked = unlockedEmoteIds.Contains(emote.Id);
                var slot = selectedEmoteIds.IndexOf(emote.Id);
                emote.Update(isUnlocked, slot);
            }
        }

        public Emote GetEmote(int id)
        {
            return emotes.Find((emote) => emote.Id == id);
        }

        /// <summary>
        /// Returns the first emote whose Slot equals the argument, or null; passing -1 would match
        /// an unselected emote.
        /// </summary>
        public Emote GetEmoteOfSlot(int slot)
        {
            return emotes.Find((emote) => emote.Slot == slot);
        }

        /// <summary>
        /// Returns the internal list itself, so changes made by callers change the storage.
        /// </summary>
        public List<Emote> GetEmotes()
        {
            return emotes;
        }

        public List<Emote> GetSelectedEmotes()
        {
            List<Emote> selectedEmotes = new List<Emote>();

            foreach (Emote emote in emotes)
            {
                if (emote.IsSelected)
                {
                    selectedEmotes.Add(emote);
                }
            }

            // Orders the result by slot, so index 0 holds the emote in the lowest occupied slot,
            // even when slots have gaps.
            selectedEmotes.Sort((emoteA, emoteB) => emoteA.Slot.CompareTo(emoteB.Slot));
            return selectedEmotes;
        }

        /// <summary>
        /// Returns false when no emote has this id, and otherwise gives the same result as the
        /// overload.
        /// </summary>
        public bool SelectEmote(int emoteId, int slot)
        {
            Emote emote = GetEmote(emoteId);
            return emote != null && SelectEmote(emote, slot);
        }

        /// <summary>
        /// Refuses an emote that is locked or already equipped in any slot. If another emote
        /// already holds the target slot, that emote is moved to -1 before the new one takes the
        /// slot, so each slot keeps at most one emote. The request is sent only after the local
        /// state has changed.
        /// </summary>
        public bool SelectEmote(Emote emote, int slot)
        {
            if (!emote.IsUnlocked)
            {
                LOGGER.LogWarning("Emote {0} is not unlocked!", emote.Id);
                return false;
            }

            if (emote.IsSelected)
            {
                LOGGER.LogWarning("Emote {0} is already assigned to slot {1}", emote.Id, slot);
                return false;
            }

            if (slot >= 0 && slot < emoteSlotCount)
            {
                Emote previous = GetEmoteOfSlot(slot);
                previous?.SetSlot(-1);
                emote.SetSlot(slot);

                SelectEmoteRequest.SendRequest(emote.Id, slot, false);

                return true;
            }

            LOGGER.LogWarning("Invalid slot '{0}'", slot);
            return false;
        }
    }
}
