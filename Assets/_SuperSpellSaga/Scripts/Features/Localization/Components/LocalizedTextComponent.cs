/*
 * Keeps the sibling TMP_Text showing the current translation of an ILocalizedText source. Awake
 * chooses the source and subscribes to LanguageChangedSignal. A serialized key gives a
 * LocalizedText. With no key, useTextContent freezes the text already in the component, and
 * otherwise the source is EmptyText. Start performs the first write, and every language change
 * rewrites the text. SetText swaps the source and rewrites at once. OnDestroy removes the listener
 * that Awake added.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Galbezo.Scripts.Logger;
using TMPro;
using UnityEngine;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Signals;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Components
{
    [RequireComponent(typeof(TMP_Text))]
    [DisallowMultipleComponent]
    public class LocalizedTextComponent : MonoBehaviour
    {
#pragma warning disable 414
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LocalizedTextComponent));
#pragma warning restore 414

        [SerializeField] private string key;
        /// <summary>
        /// Read only when the key is empty. It captures whatever text the TMP_Text holds at Awake
        /// as fixed content.
        /// </summary>
        [SerializeField] private bool useTextContent;

        private TMP_Text _textComponent;
        public TMP_Text TextComponent
        {
            get
            {
                // A lazy lookup, so SetText or UpdateText can reach the component even before
                // Awake has run.
                if (_textComponent == null)
                {
                    _textComponent = GetComponent<TMP_Text>();
                }
                return _textComponent;
            }
        }
        
        private string presetId;

        private ILocalizedText localizedText;

        public string Key
        {
            get { return key; }
        }

        private void Awake()
        {
            // A source already given through SetText before Awake is kept. The serialized key and
            // flags then do not overwrite it.
            if (this.localizedText == null)
            {
                if (string.IsNullOrEmpty(this.key))
                {
                    if (this.useTextContent)
                    {
                        this.localizedText = new FixedLocalizedText(this.TextComponent.text);
                    }
                    else
                    {
                        this.localizedText = EmptyText.Instance;
                    }
                }
                else
                {
                    this.localizedText = new LocalizedText(this.key);
                }
            }
            
            // This subscription has to stay paired with the RemoveListener in OnDestroy. Without
            // that pair, a destroyed component would still receive language changes.
            GlobalContext.GetSignal<LanguageChangedSignal>().AddListener(OnLanguageChanged);
        }

        private void Start()
        {
            UpdateText();
        }

        protected void OnDestroy()
        {
            GlobalContext.GetSignal<LanguageChangedSignal>().RemoveListener(OnLanguageChanged);
        }

        public void SetText(ILocalizedText text)
        {
            this.localizedText = text;

            UpdateText();
        }

        public void UpdateText()
        {
            // The source is null only before Awake has chosen one and before any SetText call. In
            // that case the existing text is left untouched.
            if (this.localizedText != null)
            {
                TextComponent.text = this.localizedText.Localize();
            }
        }

        private void OnLanguageChanged()
        {
            UpdateText();
        }
    }
}
