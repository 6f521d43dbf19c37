/*
 * Shows one emote's icon on a button and, when tapped, dispatches RequestMatchEmoteSignal with
 * that emote's id. The click listener is added in Awake and removed in OnDestroy.
 */
using _SuperSpellSaga.Scripts.Emotes;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.VOs;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Emotes.UI
{
    public class EmoteEntryRenderer : ARendererComponent<EmoteDefinition>
    {
        [SerializeField]
        private Button button;

        [SerializeField]
        private Image emoteIcon;
        
        /// <summary>
        /// Set by SetData; stays 0 if the button is tapped before any data arrives.
        /// </summary>
        private int emoteId;

        public override void SetData(EmoteDefinition data)
        {
            // The id enum is cast to int, the same form MatchEmoteVO carries.
            emoteId = (int)data.Id;
            emoteIcon.sprite = data.Icon;
        }

        private void Awake()
        {
            button.onClick.AddListener(OnClick);
        }

        protected void OnDestroy()
        {
            button.onClick.RemoveListener(OnClick);
        }

        private void OnClick()
        {
            GlobalContext.GetSignal<RequestMatchEmoteSignal>().Dispatch(emoteId);
        }
    }
}
