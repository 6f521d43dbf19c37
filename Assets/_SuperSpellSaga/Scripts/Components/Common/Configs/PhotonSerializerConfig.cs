/*
 * Registers custom binary serializers with PhotonSerializer for spell, player profile, player id
 * and turn handshake values when the config is bound. The binder argument is not used.
 */
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;

using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Components.Common.Configs {
    public class PhotonSerializerConfig : IConfigEntry {
        public void Bind(IBinder binder) {
            PhotonSerializer.RegisterType(new SpellPhotonVO.Serializer());
            PhotonSerializer.RegisterType(new PhotonPlayerProfile.Serializer());
            PhotonSerializer.RegisterType(new PlayerId.Serializer());
            // The handshake serializer is given a MatchActionSerializer as an inner serializer.
            PhotonSerializer.RegisterType(new TurnHandshakeVO.Serializer(new MatchActionSerializer()));
        }
    }
}
