/*
 * Shows the details of the selected hero skin: its names, rarity styling, creator, a spawned UI
 * character, fragment count and purchase buttons. SetSkin does the setup needed for each new skin
 * and then calls ApplySkinValues. SetState and SetFragments are also public, so refreshes such as
 * the fragment animation can update the state and count alone. Button actions go out through the
 * IDelegate. Select asks it to activate the skin and plays the character's select animation on
 * success, and the buy buttons request one fragment or all remaining ones. Delegate must be set
 * before any button is pressed.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection
{
    public class SkinDetailsWidget : AWidget
    {
        private static readonly int SkinState = Animator.StringToHash("State");

        /// <summary>
        /// OnActivateSkin returns whether activation succeeded, and only then does the character
        /// play its select animation.
        /// </summary>
        public interface IDelegate
        {
            bool OnActivateSkin();
            void OnBuyFragments(int amount);
        }

        [SerializeField] private LocalizedTextComponent heroNameTxt;
        [SerializeField] private LocalizedTextComponent skinNameTxt;
        [SerializeField] private TextMeshProUGUI skinRarityTxt;
        [SerializeField] private LabelButton selectButton;
        [SerializeField] private HeroAnchor heroAnchor;
        [SerializeField] private Animator animator;
        [SerializeField] private LocalizedTextComponent fragmentsTxt;
        [SerializeField] private LabelWithCurrencyButton buyFragmentButton;
        [SerializeField] private BaseButton buyAllFragmentsButton;
        [SerializeField] private SkinCreatorWidget creatorWidget;

        /// <summary>
        /// This is the hero definition id whose name is currently shown. The hero name text is
        /// rewritten only when this id changes.
        /// </summary>
        private int heroDefinitionId;
        private UISpineCharacter heroInstance;

        public HeroSkin Skin { get; private set; }
        public IDelegate Delegate { get; set; }

        [SerializeField] private Material notFoundMaterial;
        [SerializeField] private Material unlockedMaterial;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            selectButton.AddListener(OnSelect);
            selectButton.SetLabel(new LocalizedText("button_select_skinDialog"));

            buyFragmentButton.SetLabel(new LocalizedText("button_buyFragment_skinDialog"));
            buyFragmentButton
                .SetCurrency(GlobalContext.GetService<CurrencyService>()
                    .GetCurrencyDefinition(ERewardType.HERO_RUNES));
            buyFragmentButton.AddListener(OnBuyFragment);

            buyAllFragmentsButton.AddListener(OnBuyAllFragments);
        }

        private void OnSelect()
        {
            if (Delegate.OnActivateSkin())
            {
                heroInstance.PlaySelectAnimation();
            }
        }

        public void SetSkin(HeroSkin skin)
        {
            // Passing the same skin reference again returns early, so no second character instance
            // is spawned.
            if (skin == Skin)
                return;

            Skin = skin;

            creatorWidget.SetSkin(skin.Definition.Creator);

            skinNameTxt.SetText(new LocalizedText(skin.Definition.SkinName));
            skinRarityTxt.fontMaterial = skin.Definition.Rarity.FontMaterial;
            skinRarityTxt.color = skin.Definition.Rarity.Color;
            skinRarityTxt.SetLocalizedText(new LocalizedText(skin.Definition.Rarity.Name));

            // A new character instance is created from the skin's UI prefab on every skin change
            // and handed to the anchor.
            heroInstance = Instantiate(skin.Definition.LoadUiPrefab());
            heroAnchor.SetHero(heroInstance);

            if ((int) skin.Hero.Definition.Id != heroDefinitionId)
            {
                heroDefinitionId = (int) skin.Hero.Definition.Id;
                heroNameTxt.SetText(new LocalizedText((string) skin.Hero.Definition.Details.CharacterName));
            }

            // The single-fragment button shows the credit price of one fragment.
            buyFragmentButton.SetAmount(skin.CreditsPerFragment);
            ApplySkinValues();
        }

        public void ApplySkinValues()
        {
            SetState(Skin.GetState());
            SetFragments(Skin.Fragments);
        }

        public void SetState(ESkinStates state)
        {
            // Only NotFound skins use notFoundMaterial; every other state uses unlockedMaterial.
            if (state == ESkinStates.NotFound)
                heroInstance.Skeleton.material = notFoundMaterial;
            else
                heroInstance.Skeleton.material = unlockedMaterial;

            // Whether a fragment can be bought is recomputed only in the Locked state; in other
            // states the button keeps its last value.
            if (state == ESkinStates.Locked)
            {
                buyFragmentButton.SetPurchaseable(Skin.CanFragmentBePurchased());
            }

            animator.SetInteger(SkinState, (int) state);
        }

        public void SetFragments(int fragments)
        {
            // The count comes from the argument rather than Skin.Fragments, so the animator can
            // show in-between values while fragments are added.
            fragmentsTxt.SetText(new LocalizedText("label_fragments_skinDetails", fragments, Skin.TotalFragments));
        }

        private void OnBuyFragment()
        {
            // No request is sent once the skin has all its fragments.
            if (Skin.RemainingFragments > 0)
                Delegate.OnBuyFragments(1);
        }

        private void OnBuyAllFragments()
        {
            // This asks for every missing fragment at once. For example, a skin at 7 of 10
            // fragments has 3 remaining, so the request is for 3.
            if (Skin.RemainingFragments > 0)
                Delegate.OnBuyFragments(Skin.RemainingFragments);
        }
    }
}
