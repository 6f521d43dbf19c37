/*
 * Fills a character's description panel from the hero definition's details: the story text is
 * always set, while the additional-info block appears only when its text is present.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class CharacterDescriptionWidget : AWidget
    {
        [SerializeField] private TextMeshProUGUI storyTxt;
        [SerializeField] private TextMeshProUGUI additionalInfoTxt;
        [SerializeField] private GameObject additionalInfoContainer;

        public void SetCharacter(Hero character)
        {
            CharacterDetailsDefinition details = character.Definition.Details;
            storyTxt.SetLocalizedText(new LocalizedText(details.Story));
            
            // A null or empty value hides the whole container, so no blank section is shown and
            // any text left from an earlier character stays out of view.
            if (string.IsNullOrEmpty(details.AdditionalInfo))
            {
                additionalInfoContainer.SetActive(false);
            }
            else
            {
                additionalInfoContainer.SetActive(true);
                additionalInfoTxt.SetLocalizedText(new LocalizedText(details.AdditionalInfo));
            }
        }
    }
}
