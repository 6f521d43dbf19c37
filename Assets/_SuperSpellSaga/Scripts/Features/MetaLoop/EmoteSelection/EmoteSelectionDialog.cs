/*
 * Dialog for arranging the player's emotes into a fixed number of slots. Slot cells are built once
 * when the view initialises. One list cell per emote is created on each open and destroyed on
 * close. Picking an unlocked, unassigned emote opens the assign panel, and choosing a slot there
 * updates the emote storage and refreshes all cells. The storage is fetched from the global game
 * state in OnOpen, so UpdateUI relies on the dialog having been opened.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;
using Assets._SuperSpellSaga.Scripts.Network.Data;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.EmoteSelection
{
    public class EmoteSelectionDialog : ADialog
    {
        [SerializeField] private EmoteCell cellPrefab;
        [SerializeField] private Transform slotContainer;
        [SerializeField] private Transform listContainer;
        [SerializeField] private Button doneButton;
        [SerializeField] private Button unlockAllButton;
        [SerializeField] private EmoteAssignPanel assignPanel;
        
        private List<EmoteCell> slots;
        private List<EmoteCell> cells;

        private bool inSelectionMode = false;
        
        private EmoteStorage emoteStorage;

        protected override void InitializeView()
        {
            base.InitializeView();

            slots = new List<EmoteCell>();
            cells = new List<EmoteCell>();
            
            // One slot cell per emote slot, kept for the dialog's lifetime; UpdateUI fills them by
            // index.
            for (int i = 0; i < EmoteStorage.EmoteSlotCount; i++)
            {
                var slot = Instantiate(cellPrefab, slotContainer, false);
                slots.Add(slot);
            }

            doneButton.onClick.AddListener(RequestClose);
            unlockAllButton.onClick.AddListener(UnlockAllEmotes);
            
            assignPanel.Initialize();
            assignPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Asks the backend to unlock all emotes. The returned user is applied through the handle
        /// registered before sending, and the cells are then refreshed. Failures are only logged.
        /// </summary>
        private void UnlockAllEmotes()
        {
            var handle = BackendResponseHandler.RegisterUserUpdate();
            CheatBackendRequest.SendRequest<BackendUser>("unlockEmotes").Then((user) =>
            {
                BackendResponseHandler.HandleBackendUser(handle, user);
                UpdateUI();
            }).Catch(Debug.LogException);
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            emoteStorage = GlobalContext.GetModel<IGameState>().User.EmoteStorage;
        
            foreach (var emote in emoteStorage.GetEmotes())
            {
                var cell = Instantiate(cellPrefab, listContainer, false);
                cell.OnSelect += OnEmoteSelected;
                cell.SetEmote(emote);
                
                cells.Add(cell);
            }

            UpdateUI();
        }

        protected override void OnClose()
        {
            base.OnClose();
            
            // Unsubscribing before destroying stops destroyed cells from calling back into the
            // dialog. Clearing the list lets the next open start empty.
            foreach (var cell in cells)
            {
                cell.OnSelect -= OnEmoteSelected;
                Destroy(cell.gameObject);
            }
            
            cells.Clear();
        }

        /// <summary>
        /// Only unlocked emotes that are not already in a slot open the assign panel.
        /// </summary>
        private void OnEmoteSelected(Emote emote)
        {
            if (!emote.IsUnlocked || emote.IsSelected)
            {
                return;
            }
            
            assignPanel.Show(emote, emoteStorage, OnSlotSelected);
        }

        /// <summary>
        /// The UI refreshes only when the storage accepts the assignment.
        /// </summary>
        private void OnSlotSelected(Emote emote, int slot)
        {
            if (!emoteStorage.SelectEmote(emote, slot))
            {
                return;
            }

            UpdateUI();
        }

        private void UpdateUI()
        {
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].SetEmote(emoteStorage.GetEmoteOfSlot(i));
            }

            foreach (var cell in cells)
            {
                cell.UpdateUI();
            }
        }
    }
}
