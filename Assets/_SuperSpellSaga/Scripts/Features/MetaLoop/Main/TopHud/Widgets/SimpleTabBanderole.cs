/*
 * Adds a localized title to the show, dim and hide animation flags inherited from TabBanderole.
 * SetText hands the given text straight to the serialized text component, and visibility stays
 * with the base class.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ftue.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Screens.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Screens.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Screens.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets
{
    public class SimpleTabBanderole : TabBanderole
    {
        [SerializeField]
        private LocalizedTextComponent txt;

        public void SetText(ILocalizedText text)
        {
            txt.SetText(text);
        }
    }
}
