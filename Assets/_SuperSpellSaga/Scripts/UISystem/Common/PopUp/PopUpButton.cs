/*
 * Links a UI Button to a callback that can be replaced, and shows a localized label. Awake
 * subscribes OnClicked once, and OnClicked reads ClickCallback at click time, so whatever was
 * assigned last runs. OnDestroy drops the callback.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp
{
    public class PopUpButton : MonoBehaviour
    {
        [SerializeField] private LocalizedTextComponent labelTxt;
        [SerializeField] private Button button;

        public Action ClickCallback { get; set; }

        private void Awake()
        {
            button.onClick.AddListener(OnClicked);
        }

        protected void OnDestroy()
        {
            ClickCallback = null;
        }

        public void SetLabel(ILocalizedText label)
        {
            labelTxt.SetText(label);
        }

        private void OnClicked()
        {
            ClickCallback.TryInvoke();
        }
    }
}
