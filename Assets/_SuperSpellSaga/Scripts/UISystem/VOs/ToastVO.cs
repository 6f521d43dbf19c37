/*
 * Toast data: a localized message required at construction, an optional icon, and a text colour
 * that defaults to white.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.VOs
{
    [Serializable]
    public class ToastVO
    {
        public ILocalizedText Message;
        public Sprite Icon;
        public Color TextColor = Color.white;

        public ToastVO(ILocalizedText message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            this.Message = message;
        }
    }
}
