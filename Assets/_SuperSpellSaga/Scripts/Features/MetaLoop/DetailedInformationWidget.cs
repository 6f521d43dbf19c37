/*
 * Fills an info panel with a localized header, a localized message and an optional icon. The
 * icon's container is shown only when a sprite is passed, so calling SetData without one hides the
 * icon area instead of leaving an empty image visible.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class DetailedInformationWidget : AWidget
    {
        [SerializeField] TextMeshProUGUI headerTxt;
        [SerializeField] TextMeshProUGUI messageTxt;
        [SerializeField] Image icon;
        [SerializeField] GameObject iconContainer;

        public void SetData(ILocalizedText header, ILocalizedText message, Sprite icon = null)
        {
            headerTxt.SetLocalizedText(header);
            messageTxt.SetLocalizedText(message);
            this.icon.sprite = icon;
            iconContainer.SetActive(icon != null);
        }
    }
}
