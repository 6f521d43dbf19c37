/*
 * A panel describing one hero: name, rank, keys, deck spell icons, available upgrade count and a
 * skin notification badge. Its select, deck, skins and whole-panel click inputs are forwarded to a
 * delegate. InitializeWidget wires the inputs, gathers the slot images and hides the panel. Show
 * fills everything from a Hero and makes the panel visible, and Hide hides it again. Delegate must
 * be set before any input arrives, because the handlers call it without a check.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection
{
    public class SelectedHeroWidget : AWidget
    {
        /// <summary>
        /// Implemented by the owner of the panel to receive the four user actions.
        /// </summary>
        public interface IDelegate
        {
            void OnSelectHero();
            void OnShowSpellTree();
            void OnShowSkins();
            void OnClicked();
        }


        [SerializeField] private CanvasGroup canvasGroup;

        [SerializeField, PrefabLink] private BaseButton selectButton;
        [SerializeField] private BaseButton deckButton;
        [SerializeField] private BaseButton skinsButton;

        [SerializeField] private global::_SuperSpellSaga.Scripts.Game.UI.ClickablePanel clickArea;

        [SerializeField] private TextMeshProUGUI heroActiveLabel;
        
        [SerializeField] private LocalizedTextComponent heroNameTxt;
        [SerializeField, FormerlySerializedAs("runesTxt")] private LocalizedTextComponent rankTxt;

        [SerializeField] private ChestKeysWidget keyWidget;

        [SerializeField] private LayoutGroup spellSlotLayouter;

        [SerializeField] private CanvasGroup selectButtonContainer;
        [SerializeField, PrefabLink] private UpgradeWidget upgradeWidget;

        [PrefabLink, SerializeField] private NotificationBadge skinBadge;

        /// <summary>
        /// Filled once in InitializeWidget; Show writes deck icons into it by position.
        /// </summary>
        private Image[] spellSlots;

        public bool IsVisible { get; private set; }
        public Hero Hero { get; private set; }

        public IDelegate Delegate { get; set; }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            selectButton.AddListener(OnSelectHero);
            deckButton.AddListener(OnShowSpellTree);
            clickArea.OnClickedEvent += OnClicked;

            skinsButton.AddListener(OnShowSkins);

            // The layout group is switched off before the images are gathered.
            // GetComponentsInChildren also returns an Image on the layouter's own object, if it
            // has one.
            spellSlotLayouter.enabled = false;
            spellSlots = spellSlotLayouter.GetComponentsInChildren<Image>();

            canvasGroup.SetVisible(false);

            skinBadge.SetAnimated(true);
        }

        public void Show(Hero hero)
        {
            Hero = hero;
            heroNameTxt.SetText(new LocalizedText(hero.Definition.Details.CharacterName));
            rankTxt.SetText(new LocalizedNumber(hero.Rank));

            keyWidget.SetAmount((int) hero.Keys, 5);

            // An active hero shows the active label and hides the select button; an inactive hero
            // gets the reverse.
            if (hero.IsActive)
            {
                heroActiveLabel.enabled = true;
                selectButtonContainer.SetVisible(false);
            }
            else
            {
                heroActiveLabel.enabled = false;
                selectButtonContainer.SetVisible(true);
            }

            // Apply sprites
            var deck = hero.SpellTree.DeckSlots;

            // The loop is bounded by the number of slot images, so the deck must have at least
            // that many slots, matched by index.
            for (int i = 0; i < spellSlots.Length; i++)
            {
                spellSlots[i].sprite = deck[i].Spell.SpellDefinition.Visuals.Icon;
            }

            // The soft currency is cast to int and passed to AddUpgradeCount. That call
            // accumulates into the two ref counters, which both start at zero.
            int currency = (int) GlobalContext.GetService<CurrencyService>().GetPlayerSoftCurrency();

            int numAvailableUpgrades = 0;
            int numMissingSpells = 0;
            hero.SpellTree.AddUpgradeCount(currency, ref numAvailableUpgrades, ref  numMissingSpells);

            upgradeWidget.SetUpgradeAmount(numAvailableUpgrades, true);
            // The upgrade widget animates only when the hero has spell notifications, whatever the
            // upgrade count.
            upgradeWidget.SetAnimated(HeroNotifications.HasSpellNotifications(hero));

            int skinNotifications = HeroNotifications.GetSkinNotificationCount(Hero);
            // The badge is shown only for a positive count, e.g. 2 shows "2" and 0 hides it.
            if (skinNotifications > 0)
            {
                skinBadge.SetText(new LocalizedNumber(skinNotifications));
                skinBadge.SetVisible(true);
            }
            else
            {
                skinBadge.SetVisible(false);
            }

            // IsVisible is set only after all content has been filled.
            IsVisible = true;
            canvasGroup.SetVisible(true);
        }

        public void Hide()
        {
            IsVisible = false;
            canvasGroup.SetVisible(false);
        }

        private void OnShowSkins()
        {
            Delegate.OnShowSkins();
        }

        private void OnShowSpellTree()
        {
            Delegate.OnShowSpellTree();
        }

        private void OnSelectHero()
        {
            Delegate.OnSelectHero();
        }

        private void OnClicked()
        {
            Delegate.OnClicked();
        }
    }
}
