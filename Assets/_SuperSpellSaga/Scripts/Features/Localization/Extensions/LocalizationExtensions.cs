/*
 * Wraps a loca key and its parameters into a LocalizedText and hands it to a
 * LocalizedTextComponent. For a TMP_Text, that component is obtained through RequireComponent on
 * the same object.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using TMPro;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions
{
    public static class LocalizationExtensions
    {
        /// <summary>
        /// Sets the key of the LocalizedTextComponent.
        /// </summary>
        public static void SetKey(this LocalizedTextComponent textComponent, string locaKey, params object[] parameters)
        {
            // Parameters may themselves be ILocalizedText values, which LocalizedText localizes
            // when it resolves.
            textComponent.SetText(new LocalizedText(locaKey, parameters));
        }

        public static void SetLocalizedText(this TMP_Text textComponent, string locaKey, params object[] parameters)
        {
            SetLocalizedText(textComponent, new LocalizedText(locaKey, parameters));
        }

        public static void SetLocalizedText(this TMP_Text textComponent, ILocalizedText text)
        {
            // The text object is passed on as is, so the component can localize it again later.
            textComponent
                .RequireComponent<LocalizedTextComponent>()
                .SetText(text);
        }
    }
}
