/*
 * Shows one of two objects depending on whether overall audio volume is above zero, and on toggle
 * sends a signal setting overall volume to zero or full.
 */
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem
{
    public class AudioToggleButton : MonoBehaviour
    {
        [SerializeField] GameObject audioOn;
        [SerializeField] GameObject audioOff;
        bool isOn = true;
        private void Start()
        {
            // Any volume above zero counts as on, so a volume of 0.3 shows the on object.
            isOn = GlobalContext.GetService<AudioPlayerService>().AudioPlayerOptions.GetVolume(EAudioCategory.All) > 0;
            audioOn.SetActive(isOn);
            audioOff.SetActive(!isOn);
        }
        public void ToggleSound()
        {
            if (isOn)
                GlobalContext.Signals.Get<SetAudioVolumeSignal>().Dispatch(EAudioCategory.All,0f);
            else
                GlobalContext.Signals.Get<SetAudioVolumeSignal>().Dispatch(EAudioCategory.All,1f);
            // The flag flips locally instead of being read again from the service.
            isOn = !isOn;
            audioOn.SetActive(isOn);
            audioOff.SetActive(!isOn);
        }
    }
}
