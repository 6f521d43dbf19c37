/*
 * Displays the description of one hero skin. SetSkin wraps the definition's SkinDescription in a
 * LocalizedText and sets it on the description label, so each call overwrites the previous skin's
 * text.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection
{
    public class SkinInfoWidget : AWidget
    {
        [SerializeField]
        private LocalizedTextComponent descriptionTxt;

        public void SetSkin(HeroSkin skin)
        {
            this.descriptionTxt.SetText(new LocalizedText(skin.Definition.SkinDescription));
        }
    }
}
