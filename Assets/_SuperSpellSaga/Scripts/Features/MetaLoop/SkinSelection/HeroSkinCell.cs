/*
 * Shows one hero skin as a clickable list cell. SetSkin stores the skin, writes its name in the
 * rarity's colour and font material, and then calls UpdateUI. UpdateUI refreshes the fragment
 * count, pushes the skin state into the animator and recomputes the notification badge. A click is
 * forwarded to the callback that SetClickCallback last stored, and the cell passes itself so the
 * owner can read its Skin. UpdateUI and UpdateNotifications read Skin, so SetSkin must run before
 * either of them.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection
{
       
    public class HeroSkinCell : AWidget
    {
        /// <summary>
        /// The parameter names are hashed once, so each SetInteger or SetBool call uses an int id
        /// instead of a string. The names must match the parameters in the cell's Animator
        /// controller.
        /// </summary>
        private static class AnimatorParameters
        {
            public static readonly int SkinState = Animator.StringToHash("State");
            public static readonly int IsSelected = Animator.StringToHash("IsSelected");
            public static readonly int IsNew = Animator.StringToHash("IsNew");
        }

        [SerializeField] private Button button;
        [SerializeField] private TextMeshProUGUI skinNameTxt;
        [SerializeField] private LocalizedTextComponent fragmentsTxt;
        [SerializeField] private LocalizedTextComponent newTxt;
        [SerializeField] private Animator animator;
        [PrefabLink, SerializeField] private NotificationBadge badge;

        private Action<HeroSkinCell> clickCallback;

        public HeroSkin Skin { get; private set; }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            
            button.onClick.AddListener(OnClicked);
            
            // The badge always shows the same animated "!" text; UpdateNotifications only toggles
            // whether it is visible.
            badge.SetAnimated(true);
            badge.SetText(new FixedLocalizedText("!"));
            newTxt.SetText(new LocalizedText("label_new_skinCell"));
        }

        public void SetSkin(HeroSkin skin)
        {
            Skin = skin;
            skinNameTxt.SetLocalizedText(new LocalizedText(skin.Definition.SkinName));
            skinNameTxt.color = skin.Definition.Rarity.Color;
            skinNameTxt.fontMaterial = skin.Definition.Rarity.FontMaterial;
            UpdateUI();
        }

        public void UpdateUI()
        {
            fragmentsTxt.SetText(new LocalizedText("label_fragments_skinCell", Skin.Fragments, Skin.TotalFragments));
            // The skin state enum is cast to int to drive the animator's "State" parameter, so the
            // enum values must line up with the controller's transitions.
            animator.SetInteger(AnimatorParameters.SkinState, (int) Skin.GetState());
            UpdateNotifications();
        }

        public void UpdateNotifications()
        {
            // A NEW_SKIN notification for this skin id turns on the animator's "new" look.
            var isNew = GlobalContext.GetService<NotificationService>().HasNotification(NotificationType.NEW_SKIN, Skin.Id);
            animator.SetBool(AnimatorParameters.IsNew, isNew);
            
            var isAvailable = GlobalContext.GetService<NotificationService>().HasNotification(NotificationType.SKIN_UNLOCK,
                Skin.Id);
            // The badge shows when either a NEW_SKIN or a SKIN_UNLOCK notification exists for this
            // skin id.
            badge.SetVisible(isNew || isAvailable);
        }

        public void SetClickCallback(Action<HeroSkinCell> callback)
        {
            this.clickCallback = callback;
        }

        public void SetSelected(bool isSelected)
        {
            animator.SetBool(AnimatorParameters.IsSelected, isSelected);
        }

        private void OnClicked()
        {
            // The stored callback receives this cell, which lets the list tell which skin was
            // clicked.
            clickCallback.TryInvoke(this);
        }
    }
}
