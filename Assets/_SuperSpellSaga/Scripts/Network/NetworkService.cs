/*
 * Decides whether backend calls should be attempted. Reachability combines Unity's reported
 * internet state with a settable offline override, and a failed check can raise the shared
 * no-connection error through the error service. A separate check allows menu requests only while
 * the menu scene is active and no matchmaking dialog is open.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Network
{
    public class NetworkService : GameUtilities.Communication.Services.api.IService
    {
        /// <summary>
        /// When true, InternetReachable reports offline whatever the real network state is, and
        /// still shows the popup if asked.
        /// </summary>
        private bool mockOffline;

        public bool InternetReachable(bool showPopup = true, bool requireReload = false)
        {
            if (!mockOffline && Application.internetReachability != NetworkReachability.NotReachable)
            {
                return true;
            }

            if (showPopup)
            {
                ShowNoInternetPopup(requireReload);
            }

            return false;
        }

        public bool CanSendMenuRequests()
        {
            return 
                SceneManagerHelper.ActiveSceneName == Scenes.Menu.SceneName
                && !GlobalContext.GetService<DialogControllerService>().Controller.IsDialogOpen<DefaultMatchmakingDialog>();
        }

        public void MockOfflineConnection(bool state)
        {
            mockOffline = state;
        }

        public void ShowNoInternetPopup(bool requireReload = false)
        {
            GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.NoConnection, requireReload);
        }
    }
}
