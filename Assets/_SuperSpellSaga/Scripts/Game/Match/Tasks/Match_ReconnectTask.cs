/*
 * Photon task whose Execute override is empty, so starting it runs no work of its own.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks;
using Assets._SuperSpellSaga.Scripts.Network.Requests.Blueprints;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Tasks {
    public class Match_ReconnectTask : PhotonTask {

        protected override void Execute() {

        }
    }
}
