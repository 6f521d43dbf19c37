/*
 * Binds one ConnectionModel as IConnectionModel. The joined-lobby, joined-room and left-room
 * signals are bound to commands that share that same instance. Finally it ensures a
 * PhotonCallbackComponent is present, the component that dispatches those signals.
 */
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

using Assets._SuperSpellSaga.Scripts.Components.Common.Commands;
using Assets._SuperSpellSaga.Scripts.Components.Common.Components;
using Assets._SuperSpellSaga.Scripts.Components.Common.Models;
using Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;

using UnityUtilities.Communication.Signals.api;

namespace Assets._SuperSpellSaga.Scripts.Components.Common.Configs {
    public class PhotonCallbacksConfig : IConfigEntry {
        public void Bind(IBinder binder) {
            ConnectionModel connectionModel = new ConnectionModel();
            binder.BindModel<IConnectionModel>(connectionModel);
            
            IRegistry<IBaseSignal> signals = GlobalContext.Signals;
            // Each command gets the concrete instance bound above rather than a separate model.
            binder.SignalBinder.BindCommand(signals.Get<JoinedLobbySignal>(), new JoinedLobbyCommand(connectionModel));
            binder.SignalBinder.BindCommand(signals.Get<JoinedRoomSignal>(), new JoinedRoomCommand(connectionModel));
            binder.SignalBinder.BindCommand(signals.Get<LeftRoomSignal>(), new LeftRoomCommand(connectionModel));

            // This calls Ensure on PhotonCallbackComponent's ComponentSingleton, passing false.
            ComponentSingleton<PhotonCallbackComponent>.Ensure(false);
        }
    }
}
