/*
 * Configures Photon networking when Init runs: Photon logging is cut to errors only, the
 * background timeout is set to 10 and automatic lobby joining is turned off. It then creates a
 * GameObject that survives scene loads and attaches the PhotonGameObject component, which the
 * property exposes to other code.
 */
using Assets._SuperSpellSaga.Scripts.Photon;
using GameUtilities.Communication.Services.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Photon
{
    public class PhotonPlugin : IService
    {
        public PhotonGameObject PhotonGameObject { get; set; }

        public void Init()
        {
            PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
            PhotonNetwork.networkingPeer.DebugOut = ExitGames.Client.Photon.DebugLevel.OFF;

            var go = new GameObject("PhotonPlugin");
            GameObject.DontDestroyOnLoad(go);

            PhotonNetwork.BackgroundTimeout = 10;
            PhotonNetwork.autoJoinLobby = false;

            PhotonGameObject = go.AddComponent<PhotonGameObject>();
        }

        public void Dispose()
        {
        }
    }
}
