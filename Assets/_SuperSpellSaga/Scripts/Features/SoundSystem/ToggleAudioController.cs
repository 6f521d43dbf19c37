/*
 * Plays an Effect-category sound whenever the required ToggleWidget changes: a pick from the
 * activated provider when it turns on, from the deactivated provider when it turns off. The
 * listener is added in OnEnable and removed in OnDisable, so a disabled component plays nothing.
 * Awake caches the toggle before OnEnable first needs it.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem {
    [RequireComponent(typeof(ToggleWidget))]
    public class ToggleAudioController : MonoBehaviour {
        [SerializeField]
        private AAudioProvider audioProviderActivated;
        [SerializeField]
        private AAudioProvider audioProviderDeactivated;

        private ToggleWidget toggle;

        private void Awake() {
            this.toggle = GetComponent<ToggleWidget>();
        }

        private void OnEnable() {
            this.toggle.OnChanged.AddListener( OnToggleChanged );
        }

        private void OnDisable() {
            this.toggle.OnChanged.RemoveListener( OnToggleChanged );
        }

        private void OnToggleChanged( bool isActivated ) {
            var audio = isActivated ? this.audioProviderActivated : this.audioProviderDeactivated;
            GlobalContext.GetService<AudioPlayerService>().PlaySound( audio.GetAudioClip(), EAudioCategory.Effect, false );
        }
    }
}
