/*
 * Shows the creator credit for a skin and hides its whole GameObject when the skin has no creator
 * definition. The creator name is shown as fixed text, while the creation category is used as a
 * localization key. A later non-null definition makes the widget visible again.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection
{
    public class SkinCreatorWidget : AWidget
    {
        [SerializeField] private LocalizedTextComponent creatorNameTxt;
        [SerializeField] private LocalizedTextComponent creationCategoryTxt;

        public void SetSkin(SkinCreatorDefinition creatorDefinition)
        {
            if (creatorDefinition == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            creatorNameTxt.SetText(new FixedLocalizedText(creatorDefinition.CreatorName));
            creationCategoryTxt.SetText(new LocalizedText(creatorDefinition.CreationCategory));
        }
    }
}
