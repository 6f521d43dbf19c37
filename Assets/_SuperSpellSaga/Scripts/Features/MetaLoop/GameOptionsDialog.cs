/*
 * Drives the options screen. On initialization it wires each button and the frame-rate toggle to a
 * handler, and fills the name, language and version labels. OnOpen subscribes to the language,
 * player-name and support-update signals, then refreshes the login button labels, the quality
 * toggle and the support badge from the current services; OnClose removes those same three
 * listeners. The Facebook and game-services handlers check the service's IsLoggedIn, run the login
 * or logout, and on completion swap the button label and show a toast. Other screens (cheats,
 * popups, language and name selection) are opened by dispatching OpenDialogSignal.
 */
using System;
using _SuperSpellSaga.Scripts.Features.MetaLoop.LanguageSelection;
using Assets._SuperSpellSaga.Scripts.Cheats;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SetPlayerName;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Options;
using Assets._SuperSpellSaga.Scripts.Native;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Support;
using Assets._SuperSpellSaga.Scripts.Support.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using Assets._SuperSpellSaga.Scripts.Utils;
using GameUtilities.Communication.Registries.impl;
using Object = UnityEngine.Object;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets.Source.Prefabed;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityUtilities.FluentDoTween;
using Assets._SuperSpellSaga.Scripts.Facebook;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class GameOptionsDialog : ADialog, INotifyableDialog
    {
        [SerializeField] private LocalizedTextComponent versionTxt;
        [SerializeField] private BaseButton setPlayerNameButton;
        [SerializeField] private BaseButton setLanguageButton;
        [SerializeField] private LabelButton facebookLoginButton;
        [SerializeField] private LabeledIconButton gameServicesLoginButton;
        [SerializeField] private GameObject gameServicesField;
        [SerializeField] private GameObject placeholderField;
        [SerializeField] private LocalizedTextComponent currentNameLabel;
        [SerializeField] private LocalizedTextComponent currentLanguage;
        [SerializeField] private LocalizedTextComponent accountHintTxt;
        [SerializeField] private Animator animator;
        [SerializeField] private LabelButton supportButton;
        [SerializeField] private NotificationBadge supportNotificationBadge;
        [SerializeField] private LabelButton privacyPolicyButton;
        [SerializeField] private LocalizedTextComponent platformTxt;
        /// <summary>
        /// Facebook button label keys; OnOpen and ToggleFacebookLogin pick one of the pair from
        /// FacebookService.IsLoggedIn, so the button always offers the opposite of the current
        /// state.
        /// </summary>
        [SerializeField] private string facebookLoginLoca;
        [SerializeField] private string facebookLogoutLoca;
        /// <summary>
        /// Game-services label keys, passed as plain strings to LabeledIconButton.SetLabel rather
        /// than wrapped in LocalizedText.
        /// </summary>
        [SerializeField] private string gameServicesLoginLoca;
        [SerializeField] private string gameServicesLogoutLoca;
        /// <summary>
        /// Activated and labelled only for DEVELOPER or TESTER accounts; for every other account
        /// level its GameObject is destroyed in InitializeView.
        /// </summary>
        [SerializeField] private LabelButton cheatButton;

        /// <summary>
        /// Each OnOpen sets its state from the "qualityLevel" option (default false); user changes
        /// are forwarded as ChangeQualitySignal.
        /// </summary>
        [PrefabLink]
        [SerializeField]
        private ToggleWidget highFrameRateToggle;

        /// <summary>
        /// Returns true for every notification type, so in-game notifications may be shown while
        /// this dialog is up.
        /// </summary>
        public bool NotificationAllowed(ENotificationType type)
        {
            return true;
        }

        /// <summary>
        /// Shared by all instances; used only for warnings from failed login and logout promises.
        /// </summary>
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GameOptionsDialog));


        /// <summary>
        /// One-time setup of labels and listeners. State that can change between openings (login
        /// labels, quality toggle, support badge) is refreshed in OnOpen instead.
        /// </summary>
        protected override void InitializeView()
        {
            base.InitializeView();

            // show cheat button for developer and tester accounts
            var accountLevel = GlobalContext.GetModel<IGameState>().User.Account.AccountLevel;
            if (accountLevel == EAccountLevels.DEVELOPER ||
                accountLevel == EAccountLevels.TESTER)
            {
                cheatButton.gameObject.SetActive(true);
                cheatButton.SetLabel(new FixedLocalizedText("Cheats"));
                cheatButton.AddListener(DebugButtonCallback);
            }
            else
            {
                // Other accounts get the button destroyed rather than hidden, and no listener is
                // ever attached to it.
                Destroy(cheatButton.gameObject);
            }

            var playerNameModel = GlobalContext.GetModel<IGameState>();
            // UpdatePlayerName ignores its first argument, so null is passed. It also dispatches a
            // close request for SetPlayerNameDialog before writing the name.
            UpdatePlayerName(null, (string)playerNameModel.PlayerName);

            UpdateSelectedLanguage();

            var gameData = GlobalContext.GetModel<GameDatabaseModel>().Database.GameData;

            // Shown as fixed text in the form "{GameVersion} #{BuildNumber}", not as a
            // localization key.
            versionTxt.SetText(new FixedLocalizedText($"{gameData.GameVersion} #{gameData.BuildNumber}"));

            setPlayerNameButton.AddListener(OnSetPlayerNameClicked);
            setLanguageButton.AddListener(OnSetLanguageClicked);
            facebookLoginButton.AddListener(ToggleFacebookLogin);
            // Starts with the login key; OnOpen replaces it with the logout key when the user is
            // already logged in to Facebook.
            facebookLoginButton.SetLabel(new LocalizedText(facebookLoginLoca));

            // support
            supportButton.SetLabel(new LocalizedText("label_contact_options"));
            supportButton.AddListener(OnContactSupport);

            // Only the animation is enabled here; visibility is decided by UpdateSupportBadge from
            // the support update count.
            supportNotificationBadge.SetAnimated(true);

            // privacy policy
            privacyPolicyButton.SetLabel(new LocalizedText("label_open_options"));
            privacyPolicyButton.AddListener(OnShowPrivacyPolicy);


            // high frame rate toggle
            highFrameRateToggle.OnChanged.AddListener(OnHighFrameRateToggleChanged);

            // The placeholder field is hidden unconditionally on initialization.
            placeholderField.SetActive(false);

            gameServicesLoginButton.SetLabel(gameServicesLoginLoca);
            gameServicesLoginButton.AddListener(ToggleGameServiceLogin);

            accountHintTxt.SetText(new LocalizedText("label_options_progresssave_googleplay"));


            CurrencyBar = null; 
            Banderole = null;
        }

        /// <summary>
        /// Shows the badge when the support service reports at least one update (count &gt; 0), and
        /// hides it at zero. Runs on each open and on every SupportRequestUpdateSignal while the
        /// dialog is open.
        /// </summary>
        private void UpdateSupportBadge()
        {
            var counter = GlobalContext.GetService<SupportService>().GetUpdateCount();
            supportNotificationBadge.SetVisible(counter > 0);
        }

        /// <summary>
        /// While the "showCheatWarning" option is true (its default), a popup warns first. Its
        /// ShowOnceCallback writes false to that option, and its OK button opens CheatDialog. Once
        /// the option is false, later clicks open CheatDialog directly.
        /// </summary>
        private void DebugButtonCallback()
        {
            var showWarning =
                GlobalContext.GetService<GameOptionsService>().GetOption("showCheatWarning", true);
            if (showWarning)
            {
                var dialogContext = new PopUpDialogContext
                {
                    CloseAutomatically = true,
                    HeaderText = new FixedLocalizedText("Live Environment"),
                    MessageText = new FixedLocalizedText("You are currently in the live environment. Please keep this in mind."),
                    ShowOnceCallback = () => { GlobalContext.GetService<GameOptionsService>().SetOption("showCheatWarning", false); }
                };
                
                dialogContext.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok,
                    () => { GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<CheatDialog>(); }));
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(dialogContext);
            }
            else
            {
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<CheatDialog>();
            }
        }

        /// <summary>
        /// The three listeners added here are removed in OnClose. Without the removal, a closed
        /// dialog would keep reacting to name, language and support signals.
        /// </summary>
        protected override void OnOpen()
        {
            base.OnOpen();

            GlobalContext.GetSignal<LanguageChangedSignal>().AddListener(UpdateSelectedLanguage);
            GlobalContext.GetSignal<PlayerNameUpdatedSignal>().AddListener(UpdatePlayerName);
            GlobalContext.GetSignal<SupportRequestUpdateSignal>().AddListener(UpdateSupportBadge);

            if (GlobalContext.GetService<FacebookService>().IsLoggedIn)
            {
                facebookLoginButton.SetLabel(new LocalizedText(facebookLogoutLoca));
            }
            else
            {
                facebookLoginButton.SetLabel(new LocalizedText(facebookLoginLoca));
            }

            // Same label logic as Facebook above, but for game services: show the logout key while
            // logged in.
            if (GlobalContext.GetService<IGameServices>().IsLoggedIn)
            {
                gameServicesLoginButton.SetLabel(gameServicesLogoutLoca);
            }
            else
            {
                gameServicesLoginButton.SetLabel(gameServicesLoginLoca);
            }

            // Missing option defaults to false, so the toggle starts off until a quality level has
            // been stored.
            var currentState =
                GlobalContext.GetService<GameOptionsService>().GetOption("qualityLevel", false);

            highFrameRateToggle.SetState(currentState);

            UpdateSupportBadge();
        }

        /// <summary>
        /// Mirrors OnOpen by removing the same three signal listeners.
        /// </summary>
        protected override void OnClose()
        {
            this.Close();
            GlobalContext.GetSignal<LanguageChangedSignal>().RemoveListener(UpdateSelectedLanguage);
            GlobalContext.GetSignal<PlayerNameUpdatedSignal>().RemoveListener(UpdatePlayerName);
            GlobalContext.GetSignal<SupportRequestUpdateSignal>().RemoveListener(UpdateSupportBadge);
        }

        /// <summary>
        /// Re-reads name and language when this dialog returns to the foreground, e.g. after
        /// SetPlayerNameDialog or LanguageSelectionDialog on top of it closes.
        /// </summary>
        protected override void OnBecomeForeground()
        {
            base.OnBecomeForeground();
            var playerNameModel = GlobalContext.GetModel<IGameState>();
            UpdatePlayerName(null, (string)playerNameModel.PlayerName);
            UpdateSelectedLanguage();
        }

        private void OnSetLanguageClicked()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<LanguageSelectionDialog>();
        }

        /// <summary>
        /// Renaming requires at least one renaming token. With zero or fewer, a popup with a single
        /// OK button explains this instead of opening the rename dialog.
        /// </summary>
        private void OnSetPlayerNameClicked()
        {
            if (GlobalContext.GetModel<IGameState>().User.RenamingTokens > 0)
            {
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SetPlayerNameDialog>();
                
            }
            else
            {
                var noTokenDialog = new PopUpDialogContext();
                noTokenDialog.HeaderText = new LocalizedText("label_noRenamingToken_popUpHeader");
                noTokenDialog.MessageText = new LocalizedText("label_noRenamingToken_popUpMessage");
                noTokenDialog.AddButton(DefaultPopUpButtonLabels.Ok);
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(noTokenDialog);
            }
        }


        /// <summary>
        /// Both the PlayerNameUpdatedSignal handler and a direct refresh. It requests closing
        /// SetPlayerNameDialog, then writes newName as fixed, untranslated text; oldName is not
        /// used.
        /// </summary>
        private void UpdatePlayerName(string oldName, string newName)
        {
            GlobalContext.GetSignal<CloseDialogSignal>().Dispatch<SetPlayerNameDialog>();
            currentNameLabel.SetText(new FixedLocalizedText(newName));
        }

        /// <summary>
        /// Handler for LanguageChangedSignal and also called directly. It requests closing
        /// LanguageSelectionDialog, then shows the current language's name as fixed text, not as a
        /// localization key.
        /// </summary>
        private void UpdateSelectedLanguage()
        {
            GlobalContext.GetSignal<CloseDialogSignal>().Dispatch<LanguageSelectionDialog>();

            var selectedLanguageKey = GlobalContext.GetService<LocalizationService>().GetCurrentLanguage().LanguageName;

            currentLanguage.SetText(new FixedLocalizedText(selectedLanguageKey));
        }


        /// <summary>
        /// Logout runs synchronously and flips the label at once. Login is asynchronous: the
        /// activity indicator started with this dialog as owner is stopped in both the Then and the
        /// Catch branch. A success or error sign-in toast follows, and the label changes only on
        /// success.
        /// </summary>
        private void ToggleFacebookLogin()
        {
            if (GlobalContext.GetService<FacebookService>().IsLoggedIn)
            {
                GlobalContext.GetService<FacebookService>().Logout();
                facebookLoginButton.SetLabel(new LocalizedText(facebookLoginLoca));
            }
            else
            {
                GlobalContext.GetService<ActivityIndicatorService>().StartIndicator(this);

                GlobalContext.GetService<FacebookService>()
                    .Login()
                    .Then(
                        () =>
                        {
                            GlobalContext.GetService<ActivityIndicatorService>().StopIndicator(this);
                            GlobalContext.GetSignal<ShowToastSignal>()
                                .Dispatch(GetToastMessage(GetProvider(isFacebook: true), isSignIn: true));
                            facebookLoginButton.SetLabel(new LocalizedText(facebookLogoutLoca));
                        })
                    .Catch(
                        ex =>
                        {
                            GlobalContext.GetService<ActivityIndicatorService>().StopIndicator(this);
                            LOGGER.LogWarning("Failed to login of Facebook. {0}\n{1}", ex.Message, ex.StackTrace);
                            GlobalContext.GetSignal<ShowToastSignal>()
                                .Dispatch(GetToastMessage(GetProvider(isFacebook: true), isSignIn: true, isError: true));
                        });
            }
        }


        /// <summary>
        /// Logout shows the activity indicator, and on completion stops it and shows a sign-out
        /// toast (error variant on failure). Login is called with forced: true. On success it shows
        /// a sign-in toast, passes the service's UserId to AccountHelper.ShowDefaultAccountRestore,
        /// and switches the label to the logout key.
        /// </summary>
        private void ToggleGameServiceLogin()
        {
            if (GlobalContext.GetService<IGameServices>().IsLoggedIn)
            {
                GlobalContext.GetService<ActivityIndicatorService>().StartIndicator(this);

                GlobalContext.GetService<IGameServices>().LogoutOfGameServices()
                    .Then(
                        () =>
                        {
                            GlobalContext.GetService<ActivityIndicatorService>().StopIndicator(this);
                            GlobalContext.GetSignal<ShowToastSignal>()
                                .Dispatch(GetToastMessage(GetProvider(), isSignIn: false));
                            gameServicesLoginButton.SetLabel(gameServicesLoginLoca);
                        })
                    .Catch(
                        ex =>
                        {
                            GlobalContext.GetService<ActivityIndicatorService>().StopIndicator(this);
                            LOGGER.LogWarning("Failed to logout of Game Services. {0}\n{1}", ex.Message, ex.StackTrace);
                            GlobalContext.GetSignal<ShowToastSignal>()
                                .Dispatch(GetToastMessage(GetProvider(), isSignIn: false, isError: true));
                        });
            }
            else
            {
                GlobalContext.GetService<IGameServices>().LoginToGameServices(forced: true)
                    .Then(() =>
                    {
                        GlobalContext.GetSignal<ShowToastSignal>()
                            .Dispatch(GetToastMessage(GetProvider(), isSignIn: true));

                        AccountHelper.ShowDefaultAccountRestore(GlobalContext.GetService<IGameServices>().UserId);

                        gameServicesLoginButton.SetLabel(gameServicesLogoutLoca);
                    })
                    .Catch(
                        ex =>
                        {
                            GlobalContext.GetService<ActivityIndicatorService>().StopIndicator(this);
                            LOGGER.LogWarning("Failed to login into Game Services. {0}\n{1}", ex.Message, ex.StackTrace);
                            GlobalContext.GetSignal<ShowToastSignal>()
                                .Dispatch(GetToastMessage(GetProvider(), isSignIn: true, isError: true));
                        });
            }
        }

        /// <summary>
        /// Localized provider name inserted into toast texts. Any call without isFacebook: true
        /// gets the game-service label.
        /// </summary>
        private ILocalizedText GetProvider(bool isFacebook = false)
        {
            if (isFacebook)
            {
                return new LocalizedText("label_facebook");
            }
            else
            {
                return new LocalizedText("label_gameService_android");
            }
        }

        /// <summary>
        /// Builds the key from the two flags, e.g. isSignIn true with isError true gives
        /// "label_options_toast_signin_error", and isSignIn false with isError false gives
        /// "label_options_toast_signout". The provider text is passed as an argument to the
        /// localized string.
        /// </summary>
        private ToastVO GetToastMessage(ILocalizedText provider, bool isSignIn, bool isError = false)
        {
            return new ToastVO(
                new LocalizedText($"label_options_toast_{(isSignIn ? "signin" : "signout")}{(isError ? "_error" : string.Empty)}", provider));
        }

        private void OnContactSupport()
        {
            GlobalContext.GetService<SupportService>().ShowHelpCenter();
        }

        /// <summary>
        /// Opens the privacy policy page through Application.OpenURL, leaving the game.
        /// </summary>
        private void OnShowPrivacyPolicy()
        {
            Application.OpenURL("https://studio.example/privacy/");
        }

        /// <summary>
        /// Only forwards the new toggle value as ChangeQualitySignal; this method does not write
        /// the "qualityLevel" option that OnOpen reads back.
        /// </summary>
        private void OnHighFrameRateToggleChanged(bool highQuality)
        {
            GlobalContext.GetSignal<ChangeQualitySignal>().Dispatch(highQuality);
        }
    }
}
