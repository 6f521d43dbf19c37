/*
 * Creates one RuntimeStateModel when Bind runs and registers it under IRuntimeStateModel, so every
 * state it creates lazily lives in that single shared instance.
 */
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;

namespace Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem {

    public class RuntimeStateConfig : IConfigEntry {

        public void Bind( IBinder binder ) {

            var runtimeStateModel = new RuntimeStateModel();

            binder.BindModel<IRuntimeStateModel>( runtimeStateModel );
        }

    }

}
