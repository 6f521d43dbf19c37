/*
 * Fills a tooltip row with an icon and its label: SetUp puts the sprite into the image and passes
 * the name, wrapped in a FixedLocalizedText, to the text field through SetLocalizedText.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Spells.Tooltip
{

    public class SpellTooltipIconNamePanel : MonoBehaviour
    {

        public Image AttributeImage;
        public TextMeshProUGUI AttributeName;

        public void SetUp(string iconName, Sprite icon)
        {
            AttributeImage.sprite = icon;
            AttributeName.SetLocalizedText(new FixedLocalizedText(iconName));
        }

    }

}
