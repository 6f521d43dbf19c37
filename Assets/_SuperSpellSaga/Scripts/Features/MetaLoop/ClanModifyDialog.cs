/*
 * One dialog creates a new clan or edits an existing one, choosing its layout from the context's
 * IsNew flag. The status and required-score toggles are filled once in InitializeView, from the
 * EClanStatus values and the score step list. GetMods turns their selected indices back into
 * values and builds the ClanModificationData sent to either CreateClan or Modify. Creating first
 * checks soft currency, opening a buy-currency dialog for the shortfall, then checks the name
 * before the request. The isCreating flag keeps a creation in progress from being wiped when the
 * context is set again.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Icons;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.DialogContexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.DataProviders;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.UISystem.Arguments;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.BuyCurrency;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanModifyDialog : ADialog
    {
        [SerializeField] private LocalizedTextComponent header;
        [SerializeField] private LocalizedTextComponent clanNameTxt;
        [SerializeField] private ClanRegionSelectorWidget regionSelector;
        [SerializeField] private TMP_InputField clanNameInputField;
        [SerializeField] private TMP_InputField descriptionInputField;
        [SerializeField] private ClanIconWidget iconWidget;

        [SerializeField, PrefabLink] private BaseButton closeButton;
        [SerializeField, PrefabLink] private LabelButton editBannerButton;
        [SerializeField, PrefabLink] private MultiOptionToggleWidget statusToggle;
        [SerializeField, PrefabLink] private MultiOptionToggleWidget requiredScoreToggle;
        [SerializeField, PrefabLink] private LabelButton editRegionButton;
        [SerializeField, PrefabLink] private LabelButton saveButton;
        [SerializeField, PrefabLink] private LabelWithCurrencyButton createButton;

        /// <summary>
        /// Kept as a field because its Options list maps score values to toggle indices and back,
        /// in both InitializeClanModification and GetMods.
        /// </summary>
        private ListMultiOptionDataProvider<int> scoresDataProvider;
        /// <summary>
        /// True once the creation layout has been set up; InitializeClanModification clears it.
        /// </summary>
        private bool isCreating;

        //--------------------------------------------------------------------------
        protected override void InitializeView()
        {
            base.InitializeView();

            ClanService service = GlobalContext.GetService<ClanService>();

            InitializeStatusOptions(service);
            InitializeScoreOptions();

            editBannerButton.AddListener(OnEditBanner);
            editRegionButton.AddListener(OnEditRegion);
            closeButton.AddListener(RequestClose);
            createButton.AddListener(OnCreate);
            clanNameInputField.onValueChanged.AddListener(OnClanNameChanged);
            saveButton.AddListener(OnSave);

            // The description limit is enforced only by the input field itself.
            descriptionInputField.characterLimit = 400;
        }

        //--------------------------------------------------------------------------
        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            ClanModifyDialogContext context = GetContext<ClanModifyDialogContext>();

            // The context is dereferenced without a null check, so a ClanModifyDialogContext must
            // be set before this runs.
            if (context.IsNew)
            {
                InitializeClanCreation();
                return;
            }

            InitializeClanModification(context.Clan);
        }

        //--------------------------------------------------------------------------
        private void InitializeClanCreation()
        {
            clanNameInputField.gameObject.SetActive(true);
            createButton.gameObject.SetActive(true);

            // Cost and affordability are recomputed every time the creation layout is shown, so
            // balance changes made elsewhere are picked up.
            InitializeCreateButton();

            clanNameTxt.gameObject.SetActive(false);
            saveButton.gameObject.SetActive(false);

            header.SetText(new LocalizedText("label_header_create_clanModifyDialog"));

            // Fields are reset only when not already creating: setting a creation context again
            // keeps the typed name, description, region, status and icon. The required-score
            // toggle is not reset here.
            if (!isCreating)
            {
                clanNameInputField.text = string.Empty;
                descriptionInputField.text = string.Empty;
                // New clans default to the International region from the clan region database.
                regionSelector.SelectRegion(GlobalContext.GetModel<GameDatabaseModel>().Database.ClanRegionDatabase.International);
                // Index 0 is the first status, because InitializeStatusOptions adds options in
                // Enum.GetValues order.
                statusToggle.SelectOption(0);

                ClanIconDatabase iconDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database.ClanIconDatabase;

                iconWidget.SetIcon(iconDatabase.GetRandomIcon());
            }

            isCreating = true;
        }

        //--------------------------------------------------------------------------
        private void InitializeCreateButton()
        {
            int cost = GlobalContext.GetService<ClanService>().CreateHandler.GetCreationCost();
            // The balance is cast to int before subtracting; for example, 500 - 300 = 200 is
            // affordable and 200 - 300 = -100 is not. This only styles the button, and OnCreate
            // checks the balance again.
            bool hasEnoughCurrency = (int)GlobalContext.GetService<CurrencyService>().GetPlayerSoftCurrency() - cost >= 0;

            createButton.SetAmount(cost);
            createButton.SetPurchaseable(hasEnoughCurrency);
        }

        //--------------------------------------------------------------------------
        private void InitializeClanModification(Clan clan)
        {
            // Clearing the flag makes the next creation start from blank fields.
            isCreating = false;

            saveButton.gameObject.SetActive(true);
            clanNameTxt.gameObject.SetActive(true);
            clanNameInputField.gameObject.SetActive(false);
            createButton.gameObject.SetActive(false);

            header.SetText(new LocalizedText("label_header_modify_clanModifyDialog"));

            regionSelector.SelectRegion(clan.Region);
            // Uses the enum value as a toggle index, which matches only while the EClanStatus
            // values equal their positions in the options list.
            statusToggle.SelectOption((int)clan.Status);
            clanNameTxt.SetText(new FixedLocalizedText(clan.Name));
            iconWidget.SetIcon(clan.Icon);
            // IndexOf returns -1 when the clan's RequiredScore is not among the configured steps.
            requiredScoreToggle.SelectOption(scoresDataProvider.Options.IndexOf(clan.RequiredScore));
            descriptionInputField.text = clan.Description;
        }

        //--------------------------------------------------------------------------
        private void InitializeStatusOptions(ClanService service)
        {
            // The options already are localized texts, so the display mapping returns each one
            // unchanged.
            ListMultiOptionDataProvider<ILocalizedText> dataProvider = new ListMultiOptionDataProvider<ILocalizedText>(text => text);

            // Enum.GetValues lists values in order of their underlying values; GetMods relies on
            // this order when it casts the selected index back to EClanStatus.
            foreach (EClanStatus status in Enum.GetValues(typeof(EClanStatus)))
            {
                dataProvider.Options.Add(service.GetStatusText(status));
            }

            statusToggle.SetDataProvider(dataProvider);
        }

        //--------------------------------------------------------------------------
        private void InitializeScoreOptions()
        {
            // Scores are stored as ints and shown through LocalizedNumber.
            scoresDataProvider = new ListMultiOptionDataProvider<int>(score => new LocalizedNumber(score));
            scoresDataProvider.Options.AddRange(Features.Clans.Constants.ClanScoreRequirement.Steps);
            requiredScoreToggle.SetDataProvider(scoresDataProvider);
        }

        //--------------------------------------------------------------------------
        private void OnEditBanner()
        {
            // The banner dialog starts from the current icon and writes the chosen icon back
            // through OnBannerModified.
            ClanBannerDialogContext context = new ClanBannerDialogContext
            {
                Callback = OnBannerModified,
                Icon = iconWidget.CurrentIcon
            };
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ClanBannerDialog>(context);
        }

        //--------------------------------------------------------------------------
        private void OnBannerModified(ClanIcon icon)
        {
            iconWidget.SetIcon(icon);
        }
        
        //--------------------------------------------------------------------------
        private void OnEditRegion()
        {
            regionSelector.ShowList(false);
        }

        //--------------------------------------------------------------------------
        private ClanModificationData GetMods()
        {
            // Reads the current widget state; the clan name is not part of it, so creation passes
            // the name to CreateClan separately and save leaves the name unchanged.
            return new ClanModificationData
            {
                Description = descriptionInputField.text,
                Icon = iconWidget.CurrentIcon,
                Region = regionSelector.SelectedRegion,
                Status = (EClanStatus)statusToggle.SelectedIndex,
                RequiredScore = scoresDataProvider.Options[requiredScoreToggle.SelectedIndex]
            };
        }

        //--------------------------------------------------------------------------
        private void OnCreate()
        {
            // Shortfall is cost minus balance; for example, a cost of 300 with 120 soft currency
            // gives 180, which becomes the buy dialog's amount. A result of zero or less goes on
            // to creation.
            int missingCurrency = GlobalContext.GetService<ClanService>().CreateHandler.GetCreationCost() - (int)GlobalContext.GetService<CurrencyService>().GetPlayerSoftCurrency();

            if (missingCurrency > 0)
            {
                BuyCurrencyDialogContext context = new BuyCurrencyDialogContext(GlobalContext.GetService<CurrencyService>().GetCurrencyDefinition(ERewardType.SOFT_CURRENCY), missingCurrency);
                dialogController.OpenDialog<Features.MetaLoop.BuyCurrency.BuyCurrencyDialog>(context);

                return;
            }

            string name = clanNameInputField.text;

            // The name is checked again on submit, even though OnClanNameChanged already disables
            // the button for invalid names.
            if (!ClanNameHelper.IsValid(name))
            {
                UISystem.Common.Dialogs.Contexts.PopUpDialogContext ctx = new UISystem.Common.Dialogs.Contexts.PopUpDialogContext()
                {
                    HeaderText = new LocalizedText("label_ex_clanCreate_header"),
                    MessageText = new LocalizedText("label_ex_clanName_desc", 3, 30),
                    AllowBackButton = true,
                    CloseAutomatically = true
                };

                ctx.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok));
                
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<UISystem.Common.Dialogs.PopupDialog>(ctx);
                return;
            }

            ClanModificationData mods = GetMods();

            // On success the dialog closes; every failure goes to OnCreationFailed.
            GlobalContext.GetService<ClanService>().CreateHandler.CreateClan(name, mods, true)
                .Then((x) => RequestClose())
                .Catch(OnCreationFailed);
        }

        //--------------------------------------------------------------------------
        private void OnSave()
        {
            ClanModificationData mods = GetMods();

            // Every Modify failure, including a missing connection, is reported with the Default
            // error code, and the dialog stays open.
            GlobalContext.GetService<ClanService>().ModifyHandler.Modify(mods, allowAutomaticError: true)
                .Then(() => RequestClose())
                .Catch(ex =>
                {
                    GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.Default, ex, true);
                });
        }

        //--------------------------------------------------------------------------
        private void OnClanNameChanged(string name)
        {
            // Runs on every edit of the name field, so the create button's interactable state
            // always follows the current text.
            bool isValid = ClanNameHelper.IsValid(name);
            createButton.SetInteractable(isValid);
        }

        //--------------------------------------------------------------------------
        private void OnCreationFailed(Exception ex)
        {
            // A missing connection gets no popup here.
            if (ex is NoInternetException)
            {
                return;
            }

            PopUpDialogContext ctx = new PopUpDialogContext()
            {
                HeaderText = new LocalizedText("label_ex_clanCreate_header"),
                Buttons =
                {
                    new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok)
                },
                AllowBackButton = true,
                CloseAutomatically = true
            };

            // Only a backend error that carries the InvalidCharacters code gets the name-specific
            // message; HasBackendErrorCode is checked before BackendErrorCode is read.
            if(ex is BackendException backEx && backEx.HasBackendErrorCode() && backEx.BackendErrorCode == EBackendErrorCode.InvalidCharacters)
            {
                // Same key as the validation popup in OnCreate, but here it is created without the
                // two arguments passed there.
                ctx.MessageText = new LocalizedText("label_ex_clanName_desc");
            }
            else
            {
                // Every other failure, backend or not, shows the general description.
                ctx.MessageText = new LocalizedText("label_ex_general_description");
            }

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<UISystem.Common.Dialogs.PopupDialog>(ctx);
        }
    }
}
