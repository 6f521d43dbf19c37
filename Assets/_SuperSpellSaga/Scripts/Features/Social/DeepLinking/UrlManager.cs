/*
 * Handles game launches and runtime openings through "superspell" URLs as a persistent singleton.
 * LoadGameStartUrl asks the Android activity whether the app was started by a URL. If not, it
 * finishes loading at once; otherwise the loading callback and load parameters are kept until
 * OnOpenUrl receives the URL. OnOpenUrl picks a query handler by path and lets it act at start or
 * at runtime depending on game state. It shows an error popup on any failure and then releases the
 * pending callback.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.QueryHandlers;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityUtilities.Common;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking
{
    public class UrlManager : MonoBehaviourSingleton<UrlManager>
    {
        public const string EditorDeepLinkKey = "EditorDeepLink";
        
        
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof (UrlManager));
        private GameLoadParameters loadParameters;
        
        private Action loadingFinishedCallback;
        private Dictionary<string, QueryHandler> queryHandlers;

        private void Awake()
        {
            // A second instance removes only this component and skips setup, so the handler table
            // is built once on the surviving instance.
            if (Instance != this)
            {
                Destroy(this);
                return;
            }

            DontDestroyOnLoad(gameObject);

            // Keys are matched against query.Path; an unlisted path falls through to the error
            // popup in OnOpenUrl.
            queryHandlers = new Dictionary<string, QueryHandler>();
            queryHandlers.Add("add_friend", new AddFriendQueryHandler());
            queryHandlers.Add("share_replay", new ShowReplayQueryHandler());
            queryHandlers.Add("share_deck", new SpellDeckQueryHandler());
            queryHandlers.Add("join_clan", new JoinClanQueryHandler());
            queryHandlers.Add("show_profile", new PlayerProfileQueryHandler());
        }

        public void LoadGameStartUrl(Action finishedCallback, GameLoadParameters loadParameters)
        {
            this.loadParameters = loadParameters;
            loadingFinishedCallback = finishedCallback;
            bool hasLaunchedByClick = false;
            // The using block disposes the Java class wrapper after the single static call.
            using (AndroidJavaClass GalbezoGameClass = new AndroidJavaClass("com.galbezo.core.GalbezoGameActivity"))
            {
                hasLaunchedByClick =
                    GalbezoGameClass.CallStatic<bool>("isLaunchedByURL");
                    LOGGER.LogInfo("Called native android plugin");
            }
            // Without a URL launch the callback runs immediately and the stored state is cleared;
            // otherwise both wait for OnOpenUrl.
            if (!hasLaunchedByClick)
            {
                finishedCallback();
                loadingFinishedCallback = null;
                loadParameters = null;
            }
        }

        public void OnOpenUrl(string url)
        {
            LOGGER.LogInfo("Callback from native code with url " + url);
            try
            {
                Uri uri = new Uri(url);
                if (uri.Scheme.Equals("superspell"))
                {
                    Query query = new Query(uri);

                    QueryHandler handler;

                    if (queryHandlers.TryGetValue(query.Path, out handler))
                    {
                        // Any state other than MainMenu is handled as a start-time link with the
                        // stored load parameters, which are null if they were never set or were
                        // already cleared.
                        if (GlobalContext.GetModel<IGameState>().State != EGameStates.MainMenu)
                        {
                            handler.HandleAtStart(query, loadParameters);
                        }
                        else
                        {
                            handler.HandleAtRuntime(query);
                        }
                    }
                    else
                    {
                        LOGGER.LogInfo("Unknown path " + query.Path);
                        ShowError();
                    }

                    
                }
                else
                {
                    LOGGER.LogInfo("Unknown protocoll " + uri.Scheme);
                    ShowError();
                }
            }
            catch (System.Exception)
            {
                // Catches malformed URLs from the Uri constructor as well as exceptions thrown by
                // handlers, since both run inside the try.
                LOGGER.LogError("Exception occured while parsing url: {0}", url);
                ShowError();
            }
            
            // Runs in every outcome, success or error, so loading resumes even after a bad link;
            // clearing afterwards stops a later URL from invoking it again.
            loadingFinishedCallback.TryInvoke();
            loadingFinishedCallback = null;
            loadParameters = null;
        }

        private void ShowError()
        {
            PopUpDialogContext popUpDialogContext = new PopUpDialogContext();
            popUpDialogContext.HeaderText = new LocalizedText("label_ex_general_header");
            popUpDialogContext.MessageText = new LocalizedText("label_ex_invalidDeepLink_description");
            popUpDialogContext.AddButton(DefaultPopUpButtonLabels.Ok);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch(popUpDialogContext);
        }
    }
}
