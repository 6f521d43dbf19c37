using System;
using System.Diagnostics;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement;
using GameUtilities.Communication.Registries.impl;
using SuperSpellSaga.Backend;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace SuperSpellSaga.Tests.Start
{
    /// <summary>
    /// The loading screen's start flow against the backend stand-in, from the user agreement on.
    /// </summary>
    [Collection("GlobalContext")]
    public class LoadingScreenFlowTests
    {
        [Fact]
        public void AcceptingTheAgreementChecksTheVersionAndLogsIn()
        {
            string apiKey = Guid.NewGuid().ToString("N");
            string aesKey = Guid.NewGuid().ToString("N").Substring(0, 16);
            using (BackendServer backend = new BackendServer(aesKey, apiKey, new NewPlayerSetup()))
            {
                backend.Start();
                GameObject root = Program.BuildScene(backend.Endpoint, apiKey, aesKey);
                root.SetActive(true);
                try
                {
                    UserAgreementDialog agreement = root.GetComponentInChildren<UserAgreementDialog>(true);
                    UnityEngine.UI.Button confirm = agreement.transform.Find("ConfirmButton").GetComponent<UnityEngine.UI.Button>();
                    RunFramesUntil(() => agreement.IsOpen && agreement.IsForeground, 2000);
                    Assert.True(agreement.IsOpen && agreement.IsForeground);
                    Assert.Equal(0, backend.Accounts.Count);

                    confirm.OnPointerClick(new PointerEventData(null));
                    // The login is sent only after the version check succeeded; the profile parse
                    // that follows stops for want of the game's data (no spell tree definitions).
                    RunFramesUntil(() => backend.Accounts.Count > 0 && GlobalContext.GetModel<IGameState>().User.PlayerId != null && backend.Accounts.Find(GlobalContext.GetModel<IGameState>().User.PlayerId) != null, 10000);

                    Assert.Equal(1, backend.Accounts.Count);
                    string playerId = GlobalContext.GetModel<IGameState>().User.PlayerId;
                    Assert.NotNull(backend.Accounts.Find(playerId));
                }
                finally
                {
                    Engine.Reset();
                    foreach (string context in GlobalContext.InstalledContexts.Reverse().ToArray())
                    {
                        Uninstall(context);
                    }
                }
            }
        }

        /// <summary>
        /// A context unbinds in binding order, so services of the core context that on dispose use a
        /// service bound before them (the realtime timer, the shop packages: the timer service) throw
        /// once it is gone. Each throw leaves that service unbound; uninstalling again goes on past it.
        /// </summary>
        private static void Uninstall(string context)
        {
            for (int attempt = 0; attempt < 100; attempt++)
            {
                try
                {
                    GlobalContext.UninstallContext(context);
                    return;
                }
                catch (NullReferenceException)
                {
                }
            }
        }

        /// <summary>Frames at the device's pace, so backend answers arrive within them.</summary>
        private static void RunFramesUntil(Func<bool> done, int timeoutMilliseconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < timeoutMilliseconds)
            {
                Engine.Frame();
                System.Threading.Thread.Sleep(16);
            }
        }
    }
}
