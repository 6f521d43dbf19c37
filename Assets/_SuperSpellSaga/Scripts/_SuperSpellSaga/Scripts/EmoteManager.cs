/*
 * Plays match emotes over the local or the opposing player and mirrors them to other clients over
 * Photon. A local request becomes a ShowMatchEmoteSignal carrying the local player. That signal
 * leads to ShowEmote, which plays the emote here and sends a StartEmote RPC so the other clients
 * play it too. Each player's PlayerEmoteVO holds a play count, a playing flag and the instances
 * already created per emote id. Loaded prefabs are cached per emote id and shared by all players.
 */
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Emotes;
using _SuperSpellSaga.Scripts.Emotes.api;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.api;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.VOs;
using ClassExtensions.Extensions;
using GameUtilities.Communication;
using Registries = GameUtilities.Communication.Registries;
using UnityEngine;

namespace _SuperSpellSaga.Scripts
{
    public class EmoteManager : MonoBehaviour
    {
        /// <summary>
        /// A fixed view id lets every client address the same PhotonView for the StartEmote RPC.
        /// </summary>
        private const int EmoteManagerViewId = 130;

        [SerializeField]
        private Transform localPlayerAnchor = null;
        [SerializeField]
        private Transform opponentPlayerAnchor = null;
        
        private Dictionary<int, PlayerEmoteVO> playerEmotes = null;
        private Dictionary<int, Features.Emotes.PlayableComponent> emotePrefabs = null;
        private IEmoteDatabase emoteDatabase = null;
        
        private PhotonView photonView = null;

        private void Start()
        {
            // Reuses a PhotonView already registered under this id, or adds one here and gives it
            // the id.
            photonView = PhotonView.Find(EmoteManagerViewId);
            if (photonView == null)
            {
                photonView = gameObject.AddComponent<PhotonView>();
                photonView.viewID = EmoteManagerViewId;
            }

            emoteDatabase = Registries.impl.GlobalContext.GetModel<GameDatabaseModel>().Database.EmoteDatabase;
            playerEmotes = new Dictionary<int, PlayerEmoteVO>();
            emotePrefabs = new Dictionary<int, Features.Emotes.PlayableComponent>();
        }
        
        private void OnEnable()
        {
            // Unity calls OnEnable before the first Start, so these listeners exist before Start
            // sets up the database and the dictionaries. They are removed only in OnDestroy.
            Registries.impl.GlobalContext.GetSignal<RequestMatchEmoteSignal>().AddListener(OnPlayerRequestsEmote);
            Registries.impl.GlobalContext.GetSignal<ShowMatchEmoteSignal>().AddListener(OnShowEmote);
        }

        protected void OnDestroy()
        {
            Registries.impl.GlobalContext.GetSignal<RequestMatchEmoteSignal>().RemoveListener(OnPlayerRequestsEmote);
            Registries.impl.GlobalContext.GetSignal<ShowMatchEmoteSignal>().RemoveListener(OnShowEmote);

            // Destroys every emote instance created for any player, and the null check skips
            // instances Unity has already destroyed. The cached prefabs are not destroyed.
            foreach (PlayerEmoteVO emoteVO in playerEmotes.Values)
            {
                foreach (Features.Emotes.PlayableComponent emotePlayable in emoteVO.Emotes.Values)
                {
                    if (emotePlayable != null)
                    {
                        Destroy(emotePlayable.gameObject);
                    }
                }
            }
            playerEmotes.Clear();
        }
        
        public bool ShowEmote(SuperSpellPlayer player, int emoteId)
        {
            // An unknown emote id is neither played nor sent, and the caller gets false.
            if (emoteDatabase.GetEmote(emoteId) != null)
            {
                StartEmote(player.MatchParticipant.MatchPlayerId, emoteId);
                // The RPC goes only to the other clients, because this client has just played the
                // emote itself.
                SendRPC(player.MatchParticipant.MatchPlayerId, emoteId);
                return true;
            }

            return false;
        }

        [PunRPC]
        public void StartEmote(int actorNr, int emoteId)
        {
            if (emoteDatabase.GetEmote(emoteId) == null)
            {
                return;
            }

            PlayerEmoteVO playerEmoteVO = playerEmotes.GetOrAdd(actorNr);
            // The given id is compared with the local player's MatchPlayerId to choose the anchor
            // and to decide whether the cap applies.
            bool isLocalPlayer = Registries.impl.GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer().MatchPlayerId == actorNr;

            // Only remote players are capped. With MaximalEmotesPerPlayer at 3, a remote player's
            // fourth emote is ignored. The local player's count still rises but is never checked.
            if (!isLocalPlayer && playerEmoteVO.PlayedEmoteCount >= emoteDatabase.MaximalEmotesPerPlayer)
            {
                return;
            }
            
            // Hiding the emote still on screen also detaches its finish listener before the new
            // emote starts.
            if (playerEmoteVO.IsPlaying)
            {
                playerEmoteVO.HideEmote();
            }
            
            playerEmoteVO.IsPlaying = true;
            playerEmoteVO.PlayedEmoteCount++;
            // Each player keeps one instance per emote id. On a miss, TryGetValue leaves
            // EmotePlayable null, so a new instance is made from the cached prefab and parented
            // under the player's anchor without keeping its world position.
            if (!playerEmoteVO.Emotes.TryGetValue(emoteId, out playerEmoteVO.EmotePlayable))
            {
                playerEmoteVO.EmotePlayable = Instantiate(GetEmotePrefab(emoteId));
                
                //Attach emote on player
                playerEmoteVO.EmotePlayable.transform.SetParent(isLocalPlayer? localPlayerAnchor : opponentPlayerAnchor, false);
                playerEmoteVO.Emotes.Add(emoteId, playerEmoteVO.EmotePlayable);
            }
            
            playerEmoteVO.EmotePlayable.gameObject.SetActive(true);
            // A listener is added on every play and removed in HideEmote, so a shown instance has
            // one finish listener at a time.
            playerEmoteVO.EmotePlayable.OnPlayingFinishedSignal.AddListener(playerEmoteVO.OnEmotePlayableFinished);
            playerEmoteVO.EmotePlayable.Play();
        }

        private Features.Emotes.PlayableComponent GetEmotePrefab(int emoteId)
        {
            // Each prefab is loaded through AssetLoadingService only the first time its emote id
            // is requested.
            if (!emotePrefabs.TryGetValue(emoteId, out Features.Emotes.PlayableComponent emotePrefab))
            {
                EmoteDefinition emote = emoteDatabase.GetEmote(emoteId);
                emotePrefab = Registries.impl.GlobalContext.GetService<AssetLoadingService>().LoadAsset<Features.Emotes.PlayableComponent>(emote.EmotePrefabPath);
                emotePrefabs.Add(emoteId, emotePrefab);
            }

            return emotePrefab;
        }

        private void SendRPC(int actorNr, int emoteId)
        {
            // Outside an online, connected room, the emote plays only on this client.
            if (!PhotonNetwork.offlineMode && PhotonNetwork.connectedAndReady && PhotonNetwork.inRoom)
            {
                // The string must match the [PunRPC] method name, and the true argument asks
                // Photon to encrypt the call.
                photonView.RpcSecure("StartEmote", PhotonTargets.Others, true, actorNr, emoteId);
            }
        }

        private void OnShowEmote(MatchEmoteVO vo)
        {
            ShowEmote(vo.Player, vo.EmoteId);
        }

        private void OnPlayerRequestsEmote(int emoteId)
        {
            // Sends a local request through the same ShowMatchEmoteSignal path as any other show
            // request, with the local player filled in.
            SuperSpellPlayer player = Registries.impl.GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            Registries.impl.GlobalContext.GetSignal<ShowMatchEmoteSignal>().Dispatch(new MatchEmoteVO(player, emoteId));
        }

        private class PlayerEmoteVO
        {
            public int PlayedEmoteCount;
            public bool IsPlaying;
            /// <summary>
            /// This is the instance currently or most recently shown. StartEmote sets it before
            /// IsPlaying can become true, and HideEmote relies on it.
            /// </summary>
            public Features.Emotes.PlayableComponent EmotePlayable;
            public readonly Dictionary<int, Features.Emotes.PlayableComponent> Emotes;

            public PlayerEmoteVO()
            {
                PlayedEmoteCount = 0;
                IsPlaying = false;
                Emotes = new Dictionary<int, Features.Emotes.PlayableComponent>();
            }
            
            public void OnEmotePlayableFinished()
            {
                IsPlaying = false;
                HideEmote();
            }

            public void HideEmote()
            {
                EmotePlayable.gameObject.SetActive(false);
                EmotePlayable.OnPlayingFinishedSignal.RemoveListener(OnEmotePlayableFinished);
            }
        }
    }
}
