/*
 * Shows one emote as a pressable cell. SetEmote fills in the icon, the localized name and the
 * rarity font, then UpdateUI switches the selected, unselected, unlocked and locked visuals to
 * match the emote's flags. A button press raises OnSelect with the emote that was set last.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.EmoteSelection
{
    public class EmoteCell : MonoBehaviour
    {
        [SerializeField]
        private Image icon;

        [SerializeField]
        private LocalizedTextComponent nameTxt;

        [SerializeField]
        private GameObject selectedVisuals;
        
        [SerializeField]
        private GameObject unlockedVisuals;
        
        [SerializeField]
        private GameObject lockedVisuals;
        
        [SerializeField]
        private GameObject unselectedVisuals;

        [SerializeField]
        private Button button;

        private Emote emote;

        public event Action<Emote> OnSelect;

        private void Awake() {
            button.onClick.AddListener(OnClicked);
        }

        /// <summary>
        /// Before any SetEmote call the stored emote is null, so a click at that point passes null
        /// to the listeners.
        /// </summary>
        private void OnClicked() {
            OnSelect.TryInvoke(emote);
        }

        public void SetEmote(Emote emote) {
            this.emote = emote;
            icon.sprite = emote.Definition.Icon;
            nameTxt.SetText(new LocalizedText(emote.Definition.EmoteName));
            nameTxt.GetComponent<TextMeshProUGUI>().fontMaterial = emote.Definition.Rarity.FontMaterial;
            UpdateUI();
        }

        /// <summary>
        /// This is public so a caller can refresh the visuals after IsSelected or IsUnlocked
        /// changes, without setting the icon and text again. Each flag drives a pair of opposite
        /// objects, so one object of each pair is active when both are assigned.
        /// </summary>
        public void UpdateUI() {
            UpdateVisual(selectedVisuals, emote.IsSelected);
            UpdateVisual(unlockedVisuals, emote.IsUnlocked);
            UpdateVisual(lockedVisuals, !emote.IsUnlocked);
            UpdateVisual(unselectedVisuals, !emote.IsSelected);
        }

        /// <summary>
        /// Unassigned visuals are skipped, so a prefab may leave out any of the four.
        /// </summary>
        private void UpdateVisual(GameObject visual, bool enabled) {
            if (visual != null) {
                visual.SetActive(enabled);
            }
        }
    }
}
