/*
 * Reusable list cell with a localized label and a public Button that owners attach click handlers
 * to, as the hero list does.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking
{
    public class SimpleTextCell : MonoBehaviour
    {
        [SerializeField]
        private LocalizedTextComponent labelTxt;

        public Button Button;

        public void SetText(ILocalizedText text)
        {
            labelTxt.SetText(text);
        }
    }
}
