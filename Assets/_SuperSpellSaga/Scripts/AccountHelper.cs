/*
 * Finds a player's cloud save through a backend lookup by Google, Apple or Facebook id, then asks
 * the player in a ProgressionSaveDialog whether to restore it. If the player accepts, it switches
 * the local player id and closes the game. ShowAccountRestore turns the request and the dialog
 * answer into one promise. ShowDefaultAccountRestore consumes that promise, clears some local
 * preference keys, dispatches the new player id and calls ShowRestartPopup, whose only button
 * quits. GetCloudService picks which service the dialog shows.
 */
using System;
using _SuperSpellSaga.Scripts;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.ProgressionSave;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using JetBrains.Annotations;
using RSG;
using Galbezo.Scripts.Logger;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Network.Requests;


namespace Assets._SuperSpellSaga.Scripts
{
    public class AccountHelper
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AccountHelper));


        /// <summary>
        /// Precedence is Google, then Apple, then Facebook: with googleId "a" and facebookId "b"
        /// the result is GooglePlay, and with only facebookId "b" it is Facebook. Null and empty
        /// ids count as unset, and with all three unset the result falls back to GooglePlay.
        /// </summary>
        public static ECloudServices GetCloudService([CanBeNull]string googleId = null, [CanBeNull] string appleId = null, [CanBeNull] string facebookId = null)
        {
            if (!String.IsNullOrEmpty(googleId))
            {
                return ECloudServices.GooglePlay;
            }
            
            if (!String.IsNullOrEmpty(appleId))
            {
                return ECloudServices.GameCenter;
            }
            
            if (!String.IsNullOrEmpty(facebookId))
            {
                return ECloudServices.Facebook;
            }

            return ECloudServices.GooglePlay;
        }
        
        public static void ShowDefaultAccountRestore([CanBeNull] string googleId = null, [CanBeNull] string appleId = null, [CanBeNull] string facebookId = null, bool forceQuit = true)
        {
            // Every rejection from ShowAccountRestore ends in the Catch below and is only logged
            // at info level, with nothing reset. That covers a decline, no cloud user, the cloud
            // user being the current player, or a failed request.
            ShowAccountRestore(googleId, appleId, facebookId)
                .Then(cloudData =>
                {
                    // Local tutorial, sharing-link and notification entries are removed before
                    // switching to the cloud user id, and each prefs store is saved right after
                    // its own deletions.
                    ObscuredPrefs.DeleteKey("tutorial_level_index");
                    ObscuredPrefs.DeleteKey("HasCreatedSharingLink");
                    ObscuredPrefs.DeleteKey("tutorial_can_pickup_rewards");
                    ObscuredPrefs.Save();

                    PlayerPrefs.DeleteKey("ssh-notifications");
                    PlayerPrefs.Save();

                    // The cloud user id becomes the local player id; with forceQuit false the game
                    // keeps running with it and no quit popup appears.
                    GlobalContext.GetSignal<SavePlayerIdSignal>().Dispatch(new PlayerId(cloudData.UserId));
                    
                    if(forceQuit)
                    {
                        ShowRestartPopup();
                    }
                })
                .Catch(e =>
                {
                    LOGGER.LogInfo(e.Message);
                });            
        }
        
        public static IPromise<CloudData> ShowAccountRestore([CanBeNull] string googleId = null, [CanBeNull] string appleId = null, [CanBeNull] string facebookId = null)
        {
            // Settled later by the request callbacks or by the dialog answer, so the promise stays
            // pending while the dialog is open.
            var callback = new Promise<CloudData>();

            GetUserByAccountBackendRequest
                .SendRequest(googleId, appleId, facebookId)
                .Then(cloudData =>
                {
                    IGameState gameState = GlobalContext.GetModel<IGameState>();

                    // Both User and PlayerId must be set for this check. When the lookup returns
                    // the id already in use there is nothing to restore, so the promise is
                    // rejected without opening a dialog.
                    if(gameState.User != null && gameState.PlayerId != null
                        && cloudData.UserId == GlobalContext.GetModel<IGameState>().PlayerId.ToString())
                    {
                        callback.Reject(new Exception("Found only current player!"));
                        return;
                    }

                    // An empty or null UserId in the response means no account is linked to the
                    // given ids.
                    if (!String.IsNullOrEmpty(cloudData.UserId))
                    {
                        LOGGER.LogInfo("Found user in cloud! UserId: {0}", cloudData.UserId);

                        ProgressionSaveDialog.Context context = new ProgressionSaveDialog.Context();
                        context.CloudData = cloudData;
                        context.CloudService = GetCloudService(googleId, appleId, facebookId);

                        // Runs with the player's choice: true resolves with the cloud data and
                        // false rejects, so callers only reach their Then after explicit consent.
                        context.Callback = recover =>
                        {
                            if (recover)
                            {
                                callback.Resolve(cloudData);
                                return;
                            }
                            callback.Reject(new Exception("User declined!"));
                        };
                        GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ProgressionSaveDialog>(context);
                        return;
                    }
                    
                    callback.Reject(new Exception("No user found in cloud"));
                })
                .Catch(exception => callback.Reject(exception));
            return callback;
        }

        /// <summary>
        /// The OK button calls Application.Quit, which has no effect inside the Unity editor.
        /// </summary>
        public static void ShowRestartPopup()
        {
            PopUpDialogContext restoreSuccessPopUpContext = new PopUpDialogContext();
            
            restoreSuccessPopUpContext.HeaderText = new Features.Localization.Entities.LocalizedText("label_header_restore_restart");
            restoreSuccessPopUpContext.MessageText = new Features.Localization.Entities.LocalizedText("label_message_restore_restart");
            
            restoreSuccessPopUpContext.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, Application.Quit));
            
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(restoreSuccessPopUpContext);
        }
    }
}
