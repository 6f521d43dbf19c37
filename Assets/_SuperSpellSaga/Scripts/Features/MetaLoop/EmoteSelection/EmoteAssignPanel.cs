/*
 * Lets the player choose which emote slot receives a given emote. One extra cell previews that
 * emote, and one cell per storage slot shows the emote that slot currently holds. Clicking a slot
 * passes the emote and that slot's number to the caller's callback, then closes the panel.
 * Initialize must run once before Show, because it builds the cells and the slot list.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.EmoteSelection
{
    public class EmoteAssignPanel : MonoBehaviour
    {
        [SerializeField]
        private EmoteCell cellPrefab;

        [SerializeField]
        private Transform slotContainer;

        [SerializeField]
        private Button cancelArea;

        [SerializeField]
        private Transform emoteContainer;

        private List<EmoteCell> slots;

        private EmoteCell emoteCell;

        private Action<Emote, int> callback;

        private Emote emote;

        /// <summary>
        /// Cells are built here, not in Show, so later Show calls reuse them. Only the slot cells
        /// get a click handler, so pressing the preview cell does nothing.
        /// </summary>
        public void Initialize() {
            slots = new List<EmoteCell>();
            emoteCell = Instantiate(cellPrefab, emoteContainer, false);
            for (int i = 0; i < EmoteStorage.EmoteSlotCount; i++) {
                EmoteCell cell = Instantiate(cellPrefab, slotContainer, false);
                cell.OnSelect += OnSlotSelected;
                slots.Add(cell);
            }

            cancelArea.onClick.AddListener(OnCancel);
        }

        /// <summary>
        /// Closing through the cancel area never calls the callback.
        /// </summary>
        private void OnCancel() {
            gameObject.SetActive(false);
        }

        public void Show(Emote emote, EmoteStorage storage, Action<Emote, int> callback) {
            this.callback = callback;
            this.emote = emote;
            gameObject.SetActive(true);
            emoteCell.SetEmote(emote);
            for (int i = 0; i < slots.Count; i++) {
                slots[i].SetEmote(storage.GetEmoteOfSlot(i));
            }
        }

        /// <summary>
        /// The slot number comes from the emote shown in the clicked cell, which is whatever
        /// storage.GetEmoteOfSlot returned during the last Show.
        /// </summary>
        private void OnSlotSelected(Emote selectedEmote) {
            callback.TryInvoke(emote, selectedEmote.Slot);
            gameObject.SetActive(false);
        }
    }
}
