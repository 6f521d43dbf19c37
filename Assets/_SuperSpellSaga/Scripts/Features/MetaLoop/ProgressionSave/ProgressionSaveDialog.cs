/*
 * A dialog offering to restore progress found in a cloud save. It shows the saved player's name,
 * creation date, area, hard currency, and which cloud service holds the save. The opener passes
 * the data and an Action<bool> through Context; the callback receives true for recover and false
 * for dismiss. informedListener limits the callback to one call per context, and closing the
 * dialog without pressing either button reports true.
 */
using System;
using _SuperSpellSaga.Scripts.Meta.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Settings.Preferences;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.ProgressionSave
{
    public class ProgressionSaveDialog : ADialog
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ProgressionSaveDialog));

        [UnityEngine.SerializeField]
        private LocalizedTextComponent descriptionTxt;
        [UnityEngine.SerializeField]
        private LocalizedTextComponent playerNameTxt;
        [UnityEngine.SerializeField]
        private LocalizedTextComponent creationDatexTxt;
        [UnityEngine.SerializeField]
        private LocalizedTextComponent areaTxt;
        [UnityEngine.SerializeField]
        private LocalizedTextComponent hardCurrencyTxt;
        [UnityEngine.SerializeField]
        [PrefabLink]
        private Common.Buttons.LabelButton recoverBtn;
        [UnityEngine.SerializeField]
        [PrefabLink]
        private Common.Buttons.LabelButton dismissBtn;

        private Action<bool> callback;

        /// <summary>
        /// Reset to false whenever a new Context arrives and set by InformListener. OnClose uses it
        /// to detect a close without a choice.
        /// </summary>
        private bool informedListener;

        protected override void InitializeView()
        {
            base.InitializeView();

            this.recoverBtn.SetLabel(new LocalizedText("button_recoverProgress_progressionSaveDialog"));
            this.recoverBtn.AddListener(this.OnRecoverClicked);

            this.dismissBtn.SetLabel(new LocalizedText("button_dismissProgress_progressionSaveDialog"));
            this.dismissBtn.AddListener(this.OnDismissClicked);
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            // When GetContext returns null, the previous callback, flag and texts are left
            // unchanged.
            Context context = this.GetContext<Context>();
            if (context != null)
            {
                this.callback = context.Callback;
                this.informedListener = false;

                CloudData cloudData = context.CloudData;

                this.playerNameTxt.SetText(new FixedLocalizedText(cloudData.Name));
                this.creationDatexTxt.SetText(new LocalizedText("label_creationDate_progressionSaveDialog", new LocalizedDate(cloudData.CreationDate)));

                AreaDefinition areaDefinition = GlobalContext.GetService<MapProgressService>().GetAreaDefinition(cloudData.AreaId);
                // The area text combines the area's index from MapProgressService with its
                // localized name.
                int areaIndex = GlobalContext.GetService<MapProgressService>().GetAreaIndex(cloudData.AreaId);
                this.areaTxt.SetText(new LocalizedText("label_area_progressionSaveDialog", areaIndex, new LocalizedText(areaDefinition.AreaName)));
                this.hardCurrencyTxt.SetText(new LocalizedNumber(cloudData.HardCurrency));
                this.descriptionTxt.SetText(new LocalizedText("label_description_progressionSaveDialog", this.GetCloudServiceName(context.CloudService)));
            }
        }

        /// <summary>
        /// Maps the three named services to localized labels. Any other value yields
        /// EmptyText.Instance, so the description is still set.
        /// </summary>
        private ILocalizedText GetCloudServiceName(ECloudServices service)
        {
            if (ECloudServices.GooglePlay == service)
            {
                return new LocalizedText("label_gameService_android");
            }
            if (ECloudServices.GameCenter == service)
            {
                return new LocalizedText("label_gameService_iOS");
            }
            if (ECloudServices.Facebook == service)
            {
                return new LocalizedText("label_facebook");
            }
            return EmptyText.Instance;
        }

        protected override void OnClose()
        {
            base.OnClose();
            // For example, if the dialog is closed without a button press, a warning is logged and
            // callback(true) runs, treating the close as acceptance of the cloud progress.
            if (!this.informedListener)
            {
                LOGGER.LogWarning("Listener not informed yet!");
                this.InformListener(true);
            }
        }

        private void InformListener(bool accepted)
        {
            // This guard keeps the callback single-shot: after a button press, the close that
            // follows reaches here and returns.
            if (this.informedListener)
            {
                return;
            }
            LOGGER.LogInfo("Restore account: {0}", accepted);
            // The flag is set before invoking, so a close triggered from inside the callback
            // cannot call it again.
            this.informedListener = true;
            this.callback?.Invoke(accepted);
        }

        private void OnDismissClicked()
        {
            // InformListener must run before RequestClose so that OnClose sees the flag already
            // set and does not replace the choice with true.
            this.InformListener(false);
            this.RequestClose();
        }

        private void OnRecoverClicked()
        {
            this.InformListener(true);
            this.RequestClose();
        }

        /// <summary>
        /// Data the opener supplies: the cloud save to describe, the choice callback, and the
        /// service named in the description label.
        /// </summary>
        public class Context : IDialogContext
        {
            public CloudData CloudData { get; set; }
            public Action<bool> Callback { get; set; }
            public ECloudServices CloudService { get; set; }
        }
    }
}
