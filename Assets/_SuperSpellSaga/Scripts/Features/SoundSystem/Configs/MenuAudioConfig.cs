/*
 * Registers the MenuAudioService instance given to the constructor as a service with the binder,
 * so that same component is reachable through the service registry.
 */
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Configs {

    public class MenuAudioConfig : IConfigEntry {

        private MenuAudioService menuAudioService;

        public MenuAudioConfig( MenuAudioService menuAudioService ) {
            this.menuAudioService = menuAudioService;
        }

        public void Bind( IBinder binder ) {
            binder.BindService<MenuAudioService>( this.menuAudioService );
        }
    }
}
