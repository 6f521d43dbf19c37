/*
 * Main-quest hero slot that adds the hero's name and level labels on top of the base slot
 * behaviour, and blanks both with EmptyText when the slot is cleared.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews.quests;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class MainQuestHeroSlotWidget : QuestHeroSlotWidget
    {
        [SerializeField] private LocalizedTextComponent heroNameTxt;
        [SerializeField] private LocalizedTextComponent heroLevelTxt;

        public override void SetHero(Hero hero)
        {
            base.SetHero(hero);

            // CharacterName is used as a localization key, and the level is passed as an argument
            // to the "label_heroLevel_questSlot" format key.
            heroNameTxt.SetText(new LocalizedText((string)hero.Definition.Details.CharacterName));
            heroLevelTxt.SetText(new LocalizedText("label_heroLevel_questSlot", hero.Level));
        }

        public override void ClearSlot()
        {
            base.ClearSlot();

            heroNameTxt.SetText(EmptyText.Instance);
            heroLevelTxt.SetText(EmptyText.Instance);
        }
    }
}
