/*
 * Fills a hero overview panel: name and subtitle, the skin's UI character, rank and best rank,
 * level, health, keys and the mana-type icons. SetHero sets the name texts only when the hero
 * changes, and always ends in UpdateUI. UpdateUI redraws everything else from the current Hero and
 * passes the hero on to the level and health widgets. The info callback is stored by
 * SetInfoCallback, fired by UserActionInfo and released in DestroyWidget.
 */
using System; 
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using TMPro;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class CharacterOverviewWidget : AWidget
    {
        #region Properties
        public Hero Hero { get; private set; }
        #endregion

        #region Inspector fields
        [SerializeField]
        private TextMeshProUGUI characterNameTxt = default!;
        [SerializeField]
        private TextMeshProUGUI characterSubtitleTxt = default!;
        [SerializeField]
        private HeroAnchor characterPrefabAnchor = default!;
        [SerializeField]
        private CharacterLevelWidget levelWidget = default!;
        [SerializeField]
        private CharacterHealthWidget healthWidget = default!;
        [SerializeField]
        private LocalizedTextComponent keysTxt = default!;
        [SerializeField]
        private LocalizedTextComponent rankTxt = default!;
        [SerializeField]
        private LocalizedTextComponent bestRankTxt = default!;
        [SerializeField]
        private UnityEngine.UI.Image[] manaIcons = default!;
        #endregion

        #region Fields
        private Action? infoCallback;
        /// <summary>
        /// Id of the skin whose UI prefab was last instantiated. UpdateUI compares it with the
        /// active skin so it only creates a new instance when the skin changes.
        /// </summary>
        private int instanceSkinId;
        #endregion

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            infoCallback = null;
        }

        public void SetHero(Hero hero)
        {
            // When the same hero is passed again, the name and subtitle are kept and only the
            // changing values are refreshed.
            if (hero == Hero)
            {
                UpdateUI();
                return;
            }
            Hero = hero;

            CharacterDefinition characterDefinition = hero.Definition;
            characterNameTxt.SetLocalizedText(new LocalizedText(characterDefinition.Details.CharacterName));
            characterSubtitleTxt.SetLocalizedText(new LocalizedText(characterDefinition.Details.CharacterSubtitle));

            UpdateUI();
        }

        public void UpdateUI()
        {
            // Hero must already be set, because UpdateUI reads it without a null check.
            if (Hero.ActiveSkin.Id != instanceSkinId)
            {
                instanceSkinId = Hero.ActiveSkin.Id;
                // Clones the skin's UI prefab, turns its animation off and gives the clone to the
                // anchor.
                UISpineCharacter prefab = UnityEngine.Object.Instantiate(Hero.ActiveSkin.LoadUiPrefab());
                prefab.SetAnimated(false);
                characterPrefabAnchor.SetHero(prefab);
            }

            rankTxt.SetText(new LocalizedNumber(Hero.Rank));
            // Best rank shows whichever is higher, the current rank or the recorded highest. For
            // example, rank 7 with a recorded best of 5 displays 7.
            bestRankTxt.SetText(new LocalizedNumber(Mathf.Max(Hero.Rank, Hero.HighestReachedRank)));
            levelWidget.SetCharacter(Hero);

            healthWidget.SetHealth(Hero.HealthPoints);
            // Hero.Keys and the fixed value 5 are passed as the label's two parameters.
            keysTxt.SetText(new LocalizedText("label_keys_spellTree", Hero.Keys, 5));

            // Fills a pooled list with the mana types the hero's spell tree uses and orders them
            // by ManaDefinition's own comparison.
            List<ManaDefinition> manaEntries = ListPool<ManaDefinition>.Get();
            Hero.Definition.SpellTree.GetUsedManaTypes(manaEntries);
            manaEntries.Sort();
            for (int i = 0; i < manaIcons.Length; i++)
            {
                // Icons past the number of mana types are left untouched and keep whatever sprite
                // they already had.
                if (i < manaEntries.Count)
                {
                    manaIcons[i].sprite = manaEntries[i].ColoredIcon;
                }
            }
        }

        public void SetInfoCallback(Action? callback)
        {
            infoCallback = callback;
        }

        public void UserActionInfo()
        {
            infoCallback.TryInvoke();
        }
    }
}
