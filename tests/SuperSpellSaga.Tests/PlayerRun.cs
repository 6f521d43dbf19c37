using System;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using SuperSpellSaga.Backend;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace SuperSpellSaga.Tests
{
    /// <summary>
    /// The player's start for one test, joined as Program.Main joins it: the backend stand-in with
    /// this run's keys, the room server, the player's scene builders and its first scene, active.
    /// It begins clean and Dispose cleans up after it, whatever the test or an earlier one left:
    /// Photon disconnected, the engine reset (objects, scenes and their events, time, PlayerPrefs, the
    /// SDK stand-ins' queues, the data's assets, which the next start reads again), every context
    /// uninstalled, every signal's listeners cleared (services such as the timer service stay on their
    /// signals for the app's life) and Photon's event handlers, the backend stopped.
    /// Listeners a test adds go on after Start.
    /// Use: <c>using (PlayerRun run = PlayerRun.Start()) { run.LogIn(); ... }</c>
    /// </summary>
    internal sealed class PlayerRun : IDisposable
    {
        /// <summary>The agreement's confirm button, as a tap names it.</summary>
        public const string Confirm = "SuperSpellSagaGameContext/LoadingScreen/DialogController/UserAgreementDialog/ConfirmButton";

        public readonly string ApiKey = Guid.NewGuid().ToString("N");
        public readonly string AesKey = Guid.NewGuid().ToString("N").Substring(0, 16);
        public readonly BackendServer Backend;

        private PlayerRun()
        {
            CleanUp();
            // The same random numbers on every run.
            UnityEngine.Random.InitState(1);
            Backend = new BackendServer(AesKey, ApiKey, GameData.NewPlayerSetup());
            Backend.Start();
            Program.ConnectRoomServer();
            SceneManager.SceneBuilder = Program.BuildSceneRoots;
        }

        /// <summary>The first scene's root.</summary>
        public GameObject Root { get; private set; }

        /// <summary>A new player: the backend holds no account, the device no id.</summary>
        public static PlayerRun Start()
        {
            PlayerRun run = new PlayerRun();
            run.BuildScene();
            return run;
        }

        /// <summary>
        /// A returning player whose tutorial is done: the backend holds the account (prepared by the
        /// test), the device its id.
        /// </summary>
        public static PlayerRun Returning(string playerId, Action<JObject> prepareAccount = null)
        {
            PlayerRun run = new PlayerRun();
            JObject account = run.Backend.Accounts.Login(playerId);
            account["tutorialProgress"] = int.MaxValue;
            prepareAccount?.Invoke(account);
            run.BuildScene();
            GlobalContext.GetSignal<SavePlayerIdSignal>().Dispatch(new PlayerId(playerId));
            return run;
        }

        /// <summary>The user agreement, once it is open in front.</summary>
        public UserAgreementDialog Agreement()
        {
            UserAgreementDialog agreement = Root.GetComponentInChildren<UserAgreementDialog>(true);
            Frames.RunUntil(() => agreement.IsOpen && agreement.IsForeground, "The user agreement was not shown.");
            return agreement;
        }

        /// <summary>Taps the agreement's confirm button once the agreement is shown.</summary>
        public void AcceptAgreement()
        {
            Agreement();
            Taps.Tap(Taps.Find(Confirm));
        }

        /// <summary>The start up to the loaded user: the agreement tapped, the version checked, the login.</summary>
        public User LogIn()
        {
            AcceptAgreement();
            Frames.RunUntil(() => GlobalContext.GetModel<IGameState>().IsProfileLoaded, "The profile did not load.");
            return GlobalContext.GetModel<IGameState>().User;
        }

        /// <summary>The start up to the menu scene.</summary>
        public void ToTheMenu()
        {
            AcceptAgreement();
            Frames.RunUntil(() => GlobalContext.IsContextInstalled("MainMenuContext"), "The menu scene did not load.");
        }

        /// <summary>The next start of the app: the scenes and contexts go, the stored settings stay.</summary>
        public void Restart()
        {
            UnityEngine.Object.DestroyImmediate(Root);
            UninstallContexts();
            BuildScene();
        }

        public void Dispose()
        {
            try
            {
                CleanUp();
            }
            finally
            {
                Backend.Dispose();
            }
        }

        private void BuildScene()
        {
            Root = Program.BuildScene(Backend.Endpoint, ApiKey, AesKey);
            Root.SetActive(true);
        }

        private static void CleanUp()
        {
            // Photon's connection outlives the engine's reset: it ends first (again, where a reset
            // dropped the queued end of a disconnect).
            if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
            {
                PhotonNetwork.Disconnect();
                Frames.RunUntil(() => PhotonNetwork.connectionState == ConnectionState.Disconnected, "Photon did not disconnect.");
            }
            SceneManager.SceneBuilder = null;
            Engine.Reset();
            UninstallContexts();
            PhotonNetwork.OnEventCall = null;
            foreach (Type type in GlobalContext.Signals.GetBindings().ToArray())
            {
                object signal = typeof(GlobalContext).GetMethod("GetSignal").MakeGenericMethod(type).Invoke(null, null);
                signal.GetType().GetMethod("ClearListeners")?.Invoke(signal, null);
            }
        }

        /// <summary>
        /// A context unbinds in binding order, so a service that on dispose uses one bound before it
        /// throws once that one is gone; uninstalling again goes on past it.
        /// </summary>
        private static void UninstallContexts()
        {
            foreach (string context in GlobalContext.InstalledContexts.Reverse().ToArray())
            {
                for (int attempt = 0; attempt < 100 && GlobalContext.IsContextInstalled(context); attempt++)
                {
                    try
                    {
                        GlobalContext.UninstallContext(context);
                    }
                    catch (NullReferenceException)
                    {
                    }
                }
            }
        }
    }
}
