/*
 * On click, opens a shared TooltipWidget at this area's anchor with a fixed header and description
 * built from serialized localization keys.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class TooltipClickArea : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Transform anchor = null;
        [SerializeField] private string headerLocaKey = null;
        [SerializeField] private string descriptionLocaKey = null;
        [SerializeField] private TooltipWidget tooltipWidget = null;
        
        private ILocalizedText headerText = null;
        private ILocalizedText descriptionText = null;

        private void Awake()
        {
            // The texts are built once in Awake, so changing the keys after Awake has no effect on
            // the tooltip.
            this.headerText = new LocalizedText(this.headerLocaKey);
            this.descriptionText = new LocalizedText(this.descriptionLocaKey);

        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicking again while this tooltip is visible at the same anchor is ignored by
            // TooltipWidget.Show.
            this.tooltipWidget.Show(this.anchor.position, this.headerText, this.descriptionText);
        }
    }
}
