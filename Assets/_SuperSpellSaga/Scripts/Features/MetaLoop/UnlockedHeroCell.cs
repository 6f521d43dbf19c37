using Assets._SuperSpellSaga.Scripts.Features.Characters.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    /// <summary>
    /// A hero that unlocking an area makes available: its name on its hero cell background with
    /// its emblem.
    /// </summary>
    public class UnlockedHeroCell : MonoBehaviour
    {
        [SerializeField]
        private LocalizedTextComponent nameTxt;

        [SerializeField]
        private Image background;

        [SerializeField]
        private Image emblem;

        public void SetHero(CharacterDefinition hero)
        {
            nameTxt.SetText(new LocalizedText(hero.Details.CharacterName));
            background.sprite = hero.Details.HeroCellBackground;
            emblem.sprite = hero.Details.Emblem;
        }
    }
}
