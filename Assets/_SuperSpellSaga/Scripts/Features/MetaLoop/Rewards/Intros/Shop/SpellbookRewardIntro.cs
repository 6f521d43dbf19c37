/*
 * Plays the reward intro for a spellbook bought in the shop. Setup spawns the spellbook prefab
 * found for the package's book type, hero and mana, and Play starts this widget's own "Intro"
 * state. The Event_ methods hand the spawn and hide moments on to the book. Free books open by
 * themselves; others wait for a tap, prompted by the continue overlay, before Open is called. Once
 * the book reports it is open, the SpellbookOpened bool moves this animator on, and leaving its
 * "Hide" state ends the intro through OnFinished.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets.Source.Prefabed;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityUtilities.Animation;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop
{
    public class SpellbookRewardIntro : RewardIntro<ShopPackageRewardIntroSetup>, IPointerDownHandler
    {
        [SerializeField]
        private LocalizedTextComponent spellbookNameTxt;

        [SerializeField]
        private Transform assetContainer;

        [SerializeField]
        private Animator animator;

        [PrefabLink]
        [SerializeField]
        private ContinueOverlay continueOverlay;

        private SpellbookAnimator spellbookAnimator;

        /// <summary>
        /// True only between the book finishing its spawn and the first tap, so taps at any other
        /// time are ignored.
        /// </summary>
        private bool isWaitingForOpening;
        /// <summary>
        /// Set for free spellbooks; it makes the book open as it spawns and keeps the tap prompt
        /// from being hooked up.
        /// </summary>
        private bool openAutomatically;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // Leaving the "Hide" state is what finishes the intro; the animator stays off until
            // Play.
            this.animator.AddEventListener(UnityUtilities.Animation.AnimationEvents.Helpers.EAnimatorStateEventTypes.StateLeft, AnimatorParameters.HideState, this.OnHideAnimationFinished);
            this.animator.enabled = false;

            this.continueOverlay.SetText(new LocalizedText("label_tapToOpen_spellbook"));
            this.continueOverlay.Hide(true);
        }

        protected override void Setup(ShopPackageRewardIntroSetup setup)
        {
            base.Setup(setup);

            this.spellbookNameTxt.SetText(setup.Package.Description.Description.Create());

            var context = setup.Package.GetContext<SpellbookShopPackageContext>();

            this.openAutomatically = context.Type == ESpellbookType.Free;

            var prefabPath = GlobalContext.GetModel<GameDatabaseModel>().Database.ShopDatabase.SpineSpellbookDatabase.GetSpellbookPrefabPath(context.Type, context.Hero, context.Mana);

            // With no prefab path, nothing is spawned and none of the book's events are hooked up.
            if (!string.IsNullOrEmpty(prefabPath))
            {
                this.spellbookAnimator = Instantiate(GlobalContext.GetService<AssetLoadingService>().LoadAsset<SpellbookAnimator>(prefabPath), this.assetContainer);
                // OnSpawned is hooked only for books that need a tap, so a free book never shows
                // the overlay.
                if (!this.openAutomatically)
                {
                    this.spellbookAnimator.OnSpawned += this.OnSpellbookSpawned;
                }
                this.spellbookAnimator.OnOpened += this.OnSpellbookOpened;
                this.spellbookAnimator.OnShake += this.OnShake;
            }

            // Cleared here so a tap before the new book has spawned does nothing.
            this.isWaitingForOpening = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (this.isWaitingForOpening)
            {
                this.isWaitingForOpening = false;
                this.continueOverlay.Hide();

                this.spellbookAnimator.Open();
            }
        }

        private void OnSpellbookOpened()
        {
            this.animator.SetBool(AnimatorParameters.SpellbookOpened, true);
        }

        private void OnSpellbookSpawned()
        {
            this.isWaitingForOpening = true;
            this.continueOverlay.Show();
        }

        protected override void Play()
        {
            this.animator.enabled = true;
            this.animator.Play(AnimatorParameters.IntroState);
        }

        public override void Hide()
        {
            base.Hide();

            // "Hide" is both the trigger set here and the state whose exit calls
            // OnHideAnimationFinished; both hashes come from the same string.
            this.animator.SetTrigger(AnimatorParameters.HideTrigger);
        }

        private void OnHideAnimationFinished()
        {
            this.animator.enabled = false;

            this.OnFinished();
        }

        private void OnShake()
        {
            this.animator.SetTrigger(AnimatorParameters.ShakeTrigger);
        }

        private void Event_SpawnSpellbook()
        {
            this.spellbookAnimator.Spawn(this.openAutomatically);
        }

        private void Event_HideSpellbook()
        {
            this.spellbookAnimator.Hide();
        }

        private static class AnimatorParameters
        {
            public static readonly int IntroState = Animator.StringToHash("Intro");
            public static readonly int HideState = Animator.StringToHash("Hide");
            public static readonly int HideTrigger = Animator.StringToHash("Hide");
            public static readonly int SpellbookOpened = Animator.StringToHash("SpellbookOpened");
            public static readonly int ShakeTrigger = Animator.StringToHash("Shake");
        }
    }
}
