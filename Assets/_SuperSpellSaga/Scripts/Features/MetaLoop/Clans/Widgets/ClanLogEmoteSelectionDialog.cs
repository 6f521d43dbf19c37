using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.EmoteSelection;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets
{
    /// <summary>
    /// Lets the player pick one of the user's emotes to post in the clan log. Choosing an unlocked
    /// emote hands it to the context's callback and closes the dialog; locked ones do nothing.
    /// Cells are built on every open and destroyed on close.
    /// </summary>
    public class ClanLogEmoteSelectionDialog : ADialog
    {
        public class Context : IDialogContext
        {
            public Action<Emote> SelectionCallback;
        }

        [SerializeField] private EmoteCell cellPrefab;
        [SerializeField] private Transform listContainer;

        private readonly List<EmoteCell> cells = new List<EmoteCell>();

        protected override void OnOpen()
        {
            base.OnOpen();

            foreach (var emote in GlobalContext.GetModel<IGameState>().User.EmoteStorage.GetEmotes())
            {
                var cell = Instantiate(cellPrefab, listContainer, false);
                cell.OnSelect += OnEmoteSelected;
                cell.SetEmote(emote);
                cells.Add(cell);
            }
        }

        protected override void OnClose()
        {
            base.OnClose();

            foreach (var cell in cells)
            {
                cell.OnSelect -= OnEmoteSelected;
                Destroy(cell.gameObject);
            }

            cells.Clear();
        }

        private void OnEmoteSelected(Emote emote)
        {
            if (!emote.IsUnlocked)
            {
                return;
            }

            GetContext<Context>().SelectionCallback.TryInvoke(emote);
            RequestClose();
        }
    }
}
