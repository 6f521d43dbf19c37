/*
 * Panel of emote buttons that the player toggles open and closed during a match. On initialization
 * it fills its entries from the user's selected emotes, hides itself and starts listening to
 * ShowMatchEmoteSignal; DestroyWidget removes that listener. Tapping the toggle flips visibility,
 * a pointer-down on the panel itself closes it, and any shown emote closes it as well. All
 * visibility changes go through SetVisible, which keeps isPanelVisible in step with the animator
 * calls.
 */
using _SuperSpellSaga.Scripts.Emotes;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.VOs;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.Emotes.UI
{
    public class EmoteSelectionPanel : AWidget, IPointerDownHandler
    {
        [SerializeField]
        private VisbilityAnimator animator;
        
        [SerializeField]
        private EventTrigger toggleButton;

        [SerializeField]
        private EmoteEntryRenderer[] entries;

        /// <summary>
        /// Mirrors the last request made through SetVisible; OnToggle reads it to decide which way
        /// to flip.
        /// </summary>
        private bool isPanelVisible;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            toggleButton.AddListener(EventTriggerType.PointerDown, OnToggle);
            
            SetupEmotes();

            // Starts hidden; the immediately flag has no effect when hiding, so this still goes
            // through animator.Hide.
            SetVisible(false, true);

            GlobalContext.GetSignal<ShowMatchEmoteSignal>().AddListener(OnShowEmote);
        }

        private void SetupEmotes()
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            SetEmotes(user.EmoteStorage.GetSelectedEmotes());
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            GlobalContext.GetSignal<ShowMatchEmoteSignal>().RemoveListener(OnShowEmote);
        }

        private void OnToggle(BaseEventData data)
        {
            SetVisible(!isPanelVisible, false);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SetVisible(false, false);
        }

        private void SetEmotes(System.Collections.Generic.List<Emote> emotes)
        {
            // Fills only as many entries as both collections allow: with 6 entries and 4 selected
            // emotes, entries 0 to 3 get data and entries 4 and 5 are left as they were.
            int len = Mathf.Min(entries.Length, emotes.Count);

            for (int i = 0; i < len; ++i)
            {
                entries[i].SetData(emotes[i].Definition);
            }
        }

        private void SetVisible(bool isVisible, bool immediately)
        {
            isPanelVisible = isVisible;
            if (isVisible)
            {
                if (immediately)
                {
                    animator.ShowImmediately();
                }
                else
                {
                    animator.Show();
                }
            }
            else
            {
                animator.Hide();
            }
        }
        
        private void OnShowEmote(MatchEmoteVO matchEmoteVo)
        {
            SetVisible(false, false);
        }
    }
}
