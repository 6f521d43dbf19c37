/*
 * A shop tab banderole that adds one behaviour: it passes a localized text straight on to its
 * serialized text component, which must be assigned in the inspector.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main
{
    public class SimpleTabBanderole : TabBanderole
    {
        [SerializeField]
        private LocalizedTextComponent txt = null;

        public void SetText(ILocalizedText text)
        {
            txt.SetText(text);
        }
    }
}
