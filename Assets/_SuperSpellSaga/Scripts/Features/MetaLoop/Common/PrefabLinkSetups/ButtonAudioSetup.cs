/*
 * Copies the audio provider set in the Inspector onto the button audio component found at the root
 * of each instantiated prefab, replacing whatever provider that component held before.
 */
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups
{
    public class ButtonAudioSetup : APrefabInstanceSetup<AudioControllerComponent_Button>
    {
        [SerializeField]
        private AAudioProvider AudioProviderAny;
        
        protected override void OnPrefabInstantiated(AudioControllerComponent_Button component)
        {
            component.AudioProviderAny = AudioProviderAny;
        }
    }
}
