/*
 * Dialog for editing a clan icon made of four parts: a colour gradient, an icon, a gem and an
 * emblem. InitializeView wires the buttons, fills the four ring selectors from the clan icon
 * database and starts from a random icon. OnContextChanged then copies in the context's icon if
 * one is given and stores its callback. A selector change writes its id into the working clanIcon,
 * redraws the widget and plays that part's animation, while UpdateUI pushes the whole icon into
 * the widget and all selectors. Save hands the working icon to the callback and requests close.
 */
using System;

using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.DialogContexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.Icons;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Extensions;

using Assets.Source.Prefabed;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanBannerDialog : ADialog
    {
        [SerializeField]
        [PrefabLink]
        private LabelButton saveButton = null;
        [SerializeField]
        private BaseButton randomizeButton = null;
        [SerializeField]
        [PrefabLink]
        private BaseButton closeButton = null;

        [SerializeField]
        private ClanIconWidget iconWidget = null;
        [SerializeField]
        private ClanIconWidgetAnimator iconAnimator = null;
        [SerializeField]
        private GradientRingListSelectionWidget emblemColorSelector = null;
        [SerializeField]
        private IconLayerRingListSelectionWidget iconSelector = null;
        [SerializeField]
        private IconLayerRingListSelectionWidget gemSelector = null;
        [SerializeField]
        private IconLayerRingListSelectionWidget emblemSelector = null;

        /// <summary>
        /// Working icon that all edits go to; CopyFrom fills it from other icons, so those source
        /// objects are not the ones the selectors change.
        /// </summary>
        private ClanIcon clanIcon;
        /// <summary>
        /// Set only from a ClanBannerDialogContext; invoked with the working icon on save.
        /// </summary>
        private Action<ClanIcon> callback;

        /// <summary>
        /// Cached in InitializeView; RandomizeIcon reads it, so it must be set before the first
        /// randomize.
        /// </summary>
        private ClanIconDatabase database;

        protected override void InitializeView()
        {
            base.InitializeView();

            // Created before RandomizeIcon and OnContextChanged, which both copy into it.
            clanIcon = new ClanIcon();

            closeButton.AddListener(OnCloseClicked);
            randomizeButton.AddListener(OnRandomizeClicked);
            saveButton.AddListener(OnSaveClicked);

            saveButton.SetLabel(new LocalizedText("button_save_clanBannerDialog"));

            database = GlobalContext.GetModel<GameDatabaseModel>().Database.ClanIconDatabase;

            // The selectors are filled before RandomizeIcon, because UpdateUI selects entries in
            // them.
            emblemColorSelector.SetEntries(database.GetGradients());
            emblemColorSelector.OnSelectionChanged += OnGradientChanged;

            iconSelector.SetEntries(database.GetIcons());
            iconSelector.OnSelectionChanged += OnIconChanged;

            gemSelector.SetEntries(database.GetGems());
            gemSelector.OnSelectionChanged += OnGemChanged;

            emblemSelector.SetEntries(database.GetEmblems());
            emblemSelector.OnSelectionChanged += OnEmblemChanged;

            // Gives a random default that OnContextChanged replaces when its context carries an
            // icon.
            RandomizeIcon();
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            ClanBannerDialogContext context = GetContext<ClanBannerDialogContext>();

            // Without a context the icon and callback keep their previous values. With a context
            // but a null Icon the random icon stays. UpdateUI runs in every case.
            if (context != null)
            {
                if (context.Icon != null)
                {
                    clanIcon.CopyFrom(context.Icon);
                }

                callback = context.Callback;
            }

            UpdateUI();
        }

        private void RandomizeIcon()
        {
            clanIcon.CopyFrom(database.GetRandomIcon());
            UpdateUI();
        }

        private void UpdateUI()
        {
            iconWidget.SetIcon(clanIcon);

            // The gradient selector is set by id directly, the other three by matching each
            // entry's Id, cast to int, against the stored id.
            emblemColorSelector.SelectEntry(clanIcon.GradientId);
            iconSelector.SelectEntry(entry => (int)entry.Id == clanIcon.IconId);
            gemSelector.SelectEntry(entry => (int)entry.Id == clanIcon.GemId);
            emblemSelector.SelectEntry(entry => (int)entry.Id == clanIcon.EmblemId);
        }

        private void OnSaveClicked()
        {
            // Passes the working icon to the caller, then asks the dialog to close.
            callback.TryInvoke(clanIcon);

            RequestClose();
        }

        private void OnRandomizeClicked()
        {
            RandomizeIcon();

            // Randomizing can change every part, so all four animations play; each single-part
            // handler below plays only its own.
            iconAnimator.TriggerAll();
        }

        private void OnCloseClicked()
        {
            RequestClose();
        }

        private void OnGradientChanged(ColorGradientDefinition gradient)
        {
            clanIcon.GradientId = (int)gradient.Id;
            // Only the widget is redrawn here, not UpdateUI, since the selector that raised the
            // change already shows the choice.
            iconWidget.SetIcon(clanIcon);

            iconAnimator.TriggerGradient();
        }

        private void OnEmblemChanged(IconLayerDefinition emblem)
        {
            clanIcon.EmblemId = (int)emblem.Id;
            iconWidget.SetIcon(clanIcon);

            iconAnimator.TriggerEmblem();
        }

        private void OnGemChanged(IconLayerDefinition gem)
        {
            clanIcon.GemId = (int)gem.Id;
            iconWidget.SetIcon(clanIcon);

            iconAnimator.TriggerGem();
        }

        private void OnIconChanged(IconLayerDefinition icon)
        {
            clanIcon.IconId = (int)icon.Id;
            iconWidget.SetIcon(clanIcon);

            iconAnimator.TriggerIcon();
        }
    }
}
