/*
 * Shows a key count through a localized text component and switches its visuals root on or off.
 * Callers pick the current-only label or the current-and-maximum label by choosing the matching
 * SetAmount overload. SetVisible only activates or deactivates the visuals object and leaves the
 * text as it is.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ingame.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Inventory.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Services;
using Assets.GameToolBox.GameUtilities.Pooling.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection
{
    public class ChestKeysWidget : MonoBehaviour
    {
        [SerializeField] private GameObject visuals;
        [SerializeField] private LocalizedTextComponent amountTxt;
        private LocalizedText amountText;

        public void SetAmount(int keyAmount)
        {
            this.amountTxt.SetText(new LocalizedText("label_keyAmount_current", keyAmount));
        }

        /// <summary>
        /// Passes both numbers as format arguments to a separate label key, so the order and
        /// wording of the two values depend on that key's translation.
        /// </summary>
        public void SetAmount(int keyAmount, int maxKeyAmount)
        {
            this.amountTxt.SetText(new LocalizedText("label_keyAmount_currentMax", keyAmount, maxKeyAmount));
        }

        public void SetVisible(bool isVisible)
        {
            this.visuals.SetActive(isVisible);
        }
    }
}
