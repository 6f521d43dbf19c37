/*
 * Sets up audio when Bind is called. It creates a GameObject holding an AudioListener that
 * survives scene loads and registers AudioPlayerService and BackgroundAudioPlayer with the binder.
 * It then ties SaveAudioConfigSignal to SaveAudioConfigCommand with AudioPlayerOptions as payload,
 * and finally runs LoadAudioConfigCommand once, right away.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem
{
    using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Signals;
    using GameUtilities.Communication.Configs.api;
    using GameUtilities.Communication.Registries.api;
    using GameUtilities.Communication.Registries.impl;
    using UnityEngine;
    using Object = UnityEngine.Object;

    public class AudioConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            // singleton
            GameObject audioParent = new GameObject("[AudioListener]");
            AudioListener listener = audioParent.AddComponent<AudioListener>();
            // Marks the listener's GameObject so Unity keeps it when a new scene loads.
            Object.DontDestroyOnLoad(listener.gameObject);

            // service
            binder.BindService<AudioPlayerService>(new AudioPlayerService());
            binder.BindService<BackgroundAudioPlayer>(new BackgroundAudioPlayer());

            // commands
            binder.SignalBinder.BindCommand<AudioPlayerOptions>(GlobalContext.GetSignal<SaveAudioConfigSignal>(),
                                                                new SaveAudioConfigCommand());

            LoadAudioConfigCommand loadConfigCmd = new LoadAudioConfigCommand();
            loadConfigCmd.Execute();
        }
    }
}
