/*
 * Fills a hero result panel: SetHero stores the hero, sets its localized name and subtitle, and
 * spawns a copy of the active skin's UI prefab under the hero anchor. UpdateManaWidgets then shows
 * the mana icons whose type appears in that hero's mana drop cycle and hides the others. It does
 * nothing until SetHero has run.
 */
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class HeroUnlockWidget : AWidget
    {
        [SerializeField] private LocalizedTextComponent heroNameTxt;
        [SerializeField] private LocalizedTextComponent heroSubtitleTxt;
        [SerializeField] private HeroAnchor heroAnchor;
        
        [SerializeField] private List<ManaIconWidget> manaWidgets = new List<ManaIconWidget>();

        /// <summary>
        /// Stays null until SetHero runs, and UpdateManaWidgets returns early while it is null.
        /// </summary>
        private Hero hero = null;
        
        public void SetHero(Hero character)
        {
            hero = character;
            
            heroNameTxt.SetText(new LocalizedText(character.Definition.Details.CharacterName));
            heroSubtitleTxt.SetText(new LocalizedText(character.Definition.Details.CharacterSubtitle));
            
            heroAnchor.SetHero(Instantiate(character.ActiveSkin.LoadUiPrefab()));
        }
        
        public void UpdateManaWidgets(bool state, bool instant)
        {
            if (hero == null)
                return;
            
            // The set removes duplicates and skips null entries. For example, a cycle of Fire,
            // null, Fire, Water becomes {Fire, Water}.
            HashSet<ManaDefinition> mana = new HashSet<ManaDefinition>();
            foreach (var def in hero.Definition.SpellTree.ManaDropCycle)
            {
                if (def != null)
                    mana.Add(def);
            }
            
            foreach (var manaWidget in manaWidgets)
            {
                var visible = mana.Contains(manaWidget.ManaType);
                // When state is false, every icon is hidden whatever its type. Instant is passed
                // through to each icon unchanged.
                manaWidget.SetVisible(visible && state, instant);
            }
        }
    }
}
