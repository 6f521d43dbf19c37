/*
 * Registers a new SceneModel as ISceneModel and binds the global LoadSceneSignal to a
 * LoadSceneCommand built with that same instance. The command and any reader of ISceneModel
 * therefore see one shared loading state.
 */
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Commands;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SceneManagement {

    public class SceneManagementConfig : IConfigEntry {

        public void Bind( IBinder binder ) {

            var sceneModel = new SceneModel();

            binder.BindModel<ISceneModel>( sceneModel );

            binder.SignalBinder.BindCommand<LoadSceneVO>( GlobalContext.GetSignal<LoadSceneSignal>(), new LoadSceneCommand(sceneModel) );

        }

    }

}
