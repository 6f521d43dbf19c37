/*
 * Config asset whose Bind registers the backend connection service and its AWS connection info,
 * both taken from the live provider. It also maps the backend-request-failed signal to a command
 * that forwards errors to ErrorService.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Network.Commands;
using Assets._SuperSpellSaga.Scripts.Network.Signals;
using Galbezo.Network.Connection;
using Galbezo.Network.ConnectionProvider;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;
using SuperSpellSaga.Network.ConnectionProvider;
using UnityEngine;
using UnityUtilities.Communication;

namespace Assets._SuperSpellSaga.Scripts.Network.Config
{
    [CreateAssetMenu(fileName = "NetworkConfigDefinition", menuName = "SuperSpellSaga/Config/Network Config Definition")]
    public class NetworkConfigDefinition : AConfigDefinition
    {
        [SerializeField] private AUnityConnectionProvider liveConnectionProvider;
        [SerializeField] private AUnityConnectionProvider devConnectionProvider;
        [SerializeField] private AUnityConnectionProvider stageConnectionProvider;
        [SerializeField] private AUnityConnectionProvider offlineConnectionProvider;
        [SerializeField] private AUnityConnectionProvider localConnectionProvider;
        
        public override void Bind(IBinder binder)
        {
            // liveConnectionProvider must be assigned in the inspector, because it is dereferenced
            // here without a null check. The service is bound to whatever connection
            // RequestConnection builds at bind time.
            binder.BindService<IBackendConnetion>(liveConnectionProvider.RequestConnection());
            binder.BindModel(liveConnectionProvider.GetAwsConnectionInfo());
            
            // Commands
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<BackendRequestFailedSignal>(),
                new BackendRequestFailedCommand());
        }
    }
}
