/*
 * Turns exceptions and error codes into logged messages and popup dialogs, or into a silent game
 * reload. HandleBackendError sorts an exception by message and type and sends it to a reload, to
 * one of the special popups, or to ShowError with a matching error code. The ShowError overloads
 * chain: the exception overload logs, the bool overload picks a Reload or Ok button, and the
 * button overload builds the dialog, adds a bug-report button for users below the default log
 * level and opens it through OpenDialogSignal.
 */
using System;
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Emotes;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using BestHTTP.SecureProtocol.Org.BouncyCastle.Crypto.Tls;
using Fabric.Crashlytics;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Packages.Syrarel.Runtime.Attributes;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets.GameToolBox.GameUtilities.Encrypting.api;

namespace Assets._SuperSpellSaga.Scripts.Features.ErrorHandling
{
    public class ErrorService : IService
    {
        /// <summary>
        /// Checks run in order, so a "Write failure" message wins over the exception's type; that
        /// case and TlsFatalAlert reload without any popup.
        /// </summary>
        public void HandleBackendError(Exception exception)
        {
            if (exception.Message == "Write failure")
            {
                LOGGER.LogWarning("{0}\n{1}", exception.Message, exception.StackTrace);
                GlobalContext.GetSignal<ReloadGameSignal>().Dispatch();
            }
            else if (exception is BackendException)
            {
                BackendException backendException = (BackendException) exception;
                // ArgumentNullException derives from ArgumentException, so the cast that reads
                // ParamName is valid once the type test has passed.
                if (backendException.InnerException is ArgumentNullException &&
                    ((ArgumentException) backendException.InnerException).ParamName == "ipAddresses")
                {
                    ShowError(ErrorCodes.InvalidIpAdress, exception);
                }
                else if (backendException.HasBackendErrorCode())
                {
                    ShowBackendErrorCode(backendException.BackendErrorCode, exception);
                }
                else
                {
                    // Only Error and unlisted codes log the full exception; the other error-code
                    // cases log a warning with message and stack trace. Each error-code case gets
                    // the Reload button, since requiresReload defaults to true.
                    switch (backendException.HttpErrorCode)
                    {
                        case EHttpErrorCode.Error:
                            ShowError(ErrorCodes.BackendError, exception, logException: true);
                            break;
                        case EHttpErrorCode.MultipleDevices:
                            ShowError(ErrorCodes.MultipleDevices, exception);
                            break;
                        case EHttpErrorCode.ServerNotReachable:
                            ShowError(ErrorCodes.ServerNotReachable, exception);
                            break;
                        case EHttpErrorCode.NoNetworkConnection:
                            ShowError(ErrorCodes.NoConnection, exception);
                            break;
                        case EHttpErrorCode.NeedToUpdate:
                            // Goes through the service registered in GlobalContext rather than
                            // this instance, and shows the update popup instead of an error code.
                            GlobalContext.GetService<ErrorService>().ShowUpdateRequiredPopup(exception);
                            break;
                        case EHttpErrorCode.OutOfSync:
                            ShowError(ErrorCodes.OutOfSync, exception);
                            break;
                        case EHttpErrorCode.TimeOut:
                            ShowError(ErrorCodes.BackendTimeout, exception);
                            break;
                        case EHttpErrorCode.NotYetReady:
                            ShowError(ErrorCodes.NotYetReady, exception);
                            break;
                        case EHttpErrorCode.NotFound:
                            ShowError(ErrorCodes.NotFound, exception);
                            break;
                        case EHttpErrorCode.Forbidden:
                            ShowError(ErrorCodes.Forbidden, exception);
                            break;
                        default:
                            ShowError(ErrorCodes.UnknownBackendError, exception, logException: true);
                            break;
                    }
                }
            }
            else if (exception is TlsFatalAlert)
            {
                TlsFatalAlert tlsFatalAlert = (TlsFatalAlert) exception;
                // Logs as an error with the TLS alert description before reloading.
                LOGGER.LogError("{0}\n{1}\nAlert Desciption: {2}", exception.Message, exception.StackTrace, tlsFatalAlert.AlertDescription);
                GlobalContext.GetSignal<ReloadGameSignal>().Dispatch();
            }
            else
            {
                // Anything else is shown under the generic Exception code with the full exception
                // logged.
                ShowError(ErrorCodes.Exception, exception, logException: true);
            }
        }

        /// <summary>
        /// Gives the two backend codes that need their own popup that popup; all other codes become
        /// a logged BackendError.
        /// </summary>
        private void ShowBackendErrorCode(EBackendErrorCode errorCode, Exception exception)
        {
            switch (errorCode)
            {
                case EBackendErrorCode.UpdateVersion:
                    ShowUpdateRequiredPopup(exception);
                    break;
                case EBackendErrorCode.Banned:
                    ShowBannedPopup(exception);
                    break;
                default:
                    ShowError(ErrorCodes.BackendError, exception, logException: true);
                    break;
            }
        }

        /// <summary>
        /// Logs, then shows the popup through the bool overload; a null exception skips logging.
        /// With default arguments a warning is logged and the dialog offers Reload.
        /// </summary>
        public void ShowError(GameErrorCode code, Exception exception, bool logException = false, bool requiresReload = true)
        {
            if (exception != null)
            {
                if (logException)
                {
                    LOGGER.LogException(exception.Message, exception);
                }
                else
                {
                    LOGGER.LogWarning("{0}\n{1}", exception.Message, exception.StackTrace);
                }
            }

            // The bool argument selects the (code, bool) overload, not the params one.
            ShowError(code, requiresReload);
        }

        /// <summary>
        /// Builds and opens the error popup from the code's header, description and code text,
        /// logging the numeric value first.
        /// </summary>
        public void ShowError(GameErrorCode code, params PopUpDialogButtonVO[] buttons)
        {
            LOGGER.LogInfo("Showing error: {0}", new object[] {code.NumericValue});

            PopUpDialogContext context = new PopUpDialogContext
            {
                HeaderText = code.Header,
                MessageText = code.Description,
                CodeText = code.Code,
                AllowBackButton = false
            };

            // ShowError(code) with no buttons gets a single Ok button; passing Ok and Cancel shows
            // exactly those two, plus the bug-report button when it applies.
            if (buttons == null || buttons.Length == 0)
            {
                context.AddButton(DefaultPopUpButtonLabels.Ok);
            }
            else
            {
                context.Buttons.AddRange(buttons);
            }

            // A LogLevel below the default enables the bug-report button, which calls
            // RecordCustomException.
            if (GlobalContext.GetModel<IGameState>().User.LogLevel < LogManager.DefaultLogLevel)
            {
                PopUpDialogButtonVO bugReportButtonVO =
                    new PopUpDialogButtonVO(new LocalizedText("label_bugreport_button"), RecordCustomException);

                context.Buttons.Add(bugReportButtonVO);
            }

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
        }

        /// <summary>
        /// requiresReload true gives a single Reload button wired to OnReload; false gives a plain
        /// Ok button.
        /// </summary>
        public void ShowError(GameErrorCode code, bool requiresReload)
        {
            if (requiresReload)
            {
                ShowError(code, new[] {new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Reload, OnReload)});
            }
            else
            {
                ShowError(code, new[] {new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok)});
            }
        }

        /// <summary>
        /// Shows a popup with CloseAutomatically off whose only button quits the application;
        /// unlike the error-code popups it sets no code text.
        /// </summary>
        public void ShowBannedPopup(Exception exception)
        {
            PopUpDialogContext context = new PopUpDialogContext
            {
                HeaderText = new LocalizedText("label_header_bannedPopUp"),
                MessageText = new LocalizedText("label_message_bannedPopUp"),
            };
            context.AddButton(DefaultPopUpButtonLabels.Quit, Application.Quit);
            context.CloseAutomatically = false;
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
        }

        /// <summary>
        /// Logs a warning and opens the update-required popup with a single Update button that
        /// opens the app's store page; CloseAutomatically is off.
        /// </summary>
        public void ShowUpdateRequiredPopup(Exception exception)
        {
            LOGGER.LogWarning("{0}\n{1}", exception.Message, exception.StackTrace);

            PopUpDialogContext context = new PopUpDialogContext
            {
                HeaderText = ErrorCodes.UpdateRequired.Header,
                MessageText = ErrorCodes.UpdateRequired.Description,
                CodeText = ErrorCodes.UpdateRequired.Code,
                CloseAutomatically = false
            };
            context.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Update, delegate
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.lanralio.superspellheroes");
            }));

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
        }

        /// <summary>
        /// Reload button callback from ShowError; dispatches the same ReloadGameSignal used for
        /// silent reloads.
        /// </summary>
        private void OnReload()
        {
            GlobalContext.GetSignal<ReloadGameSignal>().Dispatch();
        }

        /// <summary>
        /// Bug-report callback: tags Crashlytics with type UserReport, logs a CustomUserException
        /// through the logger, then shows a dialog whose only button quits.
        /// </summary>
        private void RecordCustomException()
        {
            Crashlytics.SetKeyValue("type", "UserReport");
            LOGGER.LogException("CustomUserException", string.Empty);
            PopUpDialogContext context = new PopUpDialogContext
            {
                HeaderText = new LocalizedText("label_bugreport_header"),
                MessageText = new LocalizedText("label_bugreport_description"),
                CloseAutomatically = false,
                Buttons =
                {
                    new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Quit, Application.Quit)
                }
            };

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
        }

        /// <summary>
        /// Static logger shared by all instances, named after ErrorService.
        /// </summary>
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ErrorService));
    }
}
