/*
 * A dialog for browsing a tree of cheat categories from a GameCheater and running the cheats in
 * them. InitializeView wires the Done and Up buttons and builds the GameCheater from the account
 * level in the global game state. OnOpen relies on that GameCheater and shows its root.
 * ShowCategory rebuilds the container with one button per cheat, which runs it, and one button per
 * subcategory, which opens it. currentCategory is the node on screen; the Up button moves to its
 * parent and is disabled when there is none.
 */
using System;

using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;

using UnityEngine;

using GameUtilities.Communication.Registries.impl;

using Galbezo.Scripts.Logger;

using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Cheats {
    public class CheatDialog : ADialog {
        [Serializable]
        private class Prefabs {
            public LabelButton CheatButton;
            public LabelButton CategoryButton;
            public Transform CategoryHeader;
            public Transform CategoryLine;
        }
        
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(CheatDialog));
        
        [SerializeField]
        private LabelButton closeButton;
        
        [SerializeField]
        private LabelButton categoryButton;
        
        [SerializeField]
        private Prefabs prefabs;

        [SerializeField]
        private Transform container;
        [SerializeField]
        private LocalizedTextComponent headerTxt;

        private GameCheater cheater;
        /// <summary>
        /// This is null until the first ShowCategory call. It stays set after the dialog closes.
        /// </summary>
        private GameCheater.Category currentCategory;

        protected override void InitializeView() {
            base.InitializeView();
            
            closeButton.SetLabel(new FixedLocalizedText("Done"));
            closeButton.AddListener(RequestClose);
            
            categoryButton.SetLabel(new FixedLocalizedText("Up"));
            categoryButton.AddListener(ShowCategoryParent);

            SetupCheats();
        }

        /// <summary>
        /// The null-conditional makes this a no-op before any category is shown and at the root,
        /// whose Parent is null.
        /// </summary>
        private void ShowCategoryParent() {
            if (currentCategory?.Parent != null) {
                ShowCategory(currentCategory.Parent);
            }
        }

        protected override void OnOpen() {
            base.OnOpen();
            
            ShowCategory(cheater.Root);
        }

        protected override void OnClose() {
            base.OnClose();
        }

        private void SetupCheats() {
            // The GameCheater is created once per InitializeView call, with the account level read
            // at that moment.
            EAccountLevels accountLevel = GlobalContext.GetModel<IGameState>().User.Account.AccountLevel;
            cheater = new GameCheater(accountLevel);
        }
        
        private void ShowCategory(GameCheater.Category category) {
            // This is a reference comparison. Reopening the dialog while already at the root
            // returns here and keeps the existing buttons instead of rebuilding them.
            if (currentCategory == category) {
                return;
            }

            currentCategory = category;
            
            // The old buttons are removed first, so entries from the previous category never mix
            // with the new ones.
            container.DestroyChildren();
            
            headerTxt.SetText(new FixedLocalizedText(category.Name));

            // Cheats are added before subcategories, so all cheat buttons come first in the
            // container order.
            foreach (ICheat cheat in category.Cheats) {
                LabelButton nButton = Instantiate(prefabs.CheatButton, container, false);
                
                nButton.transform.name = "Btn_Cheat_" + cheat.Name;
                nButton.AddListener(cheat.Execute);
                nButton.SetLabel(new FixedLocalizedText(cheat.Name));
            }

            for (int i = 0; i < category.SubCategories.Count; i++) {
                // A fresh local on each iteration gives each lambda its own category. Capturing i
                // instead would leave every button reading the final loop value.
                GameCheater.Category subCategory = category.SubCategories[i];
                LabelButton nButton = Instantiate(prefabs.CategoryButton, container, false);
                
                nButton.transform.name = "Btn_Cat_" + subCategory.Name;
                nButton.AddListener(() => ShowCategory(subCategory));
                nButton.SetLabel(new FixedLocalizedText(subCategory.Name));
            }
            
            // At the root the Up button is non-interactive. In any child category it is enabled.
            categoryButton.SetInteractable(currentCategory.Parent != null);
        }
    }
}
