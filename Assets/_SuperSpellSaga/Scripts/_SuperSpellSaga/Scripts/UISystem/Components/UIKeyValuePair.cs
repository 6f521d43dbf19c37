/*
 * Shows a localized key and value on two TextMeshPro labels. Either label may be left unassigned,
 * and the matching setter then does nothing.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace _SuperSpellSaga.Scripts.UISystem.Components
{
    public class UIKeyValuePair : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text keyText;
        [SerializeField]
        private TMP_Text valueText;

        public void SetText(ILocalizedText key, ILocalizedText value)
        {
            // A missing key label does not stop the value label from being set.
            SetKeyText(key);
            SetValueText(value);
        }

        public void SetKeyText(ILocalizedText key)
        {
            if (keyText != null)
            {
                keyText.SetLocalizedText(key);
            }
        }
        
        public void SetValueText(ILocalizedText value)
        {
            if (valueText != null)
            {
                valueText.SetLocalizedText(value);
            }
        }
    }
}
