using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena
{
    /// <summary>
    /// Asset describing one arena: its prefab, whether it needs the perspective camera, the effect
    /// shown on a defeated character, the background music to pick from, the background noise and
    /// the music for a won or lost match.
    /// </summary>
    [CreateAssetMenu(fileName = "Arena_", menuName = "SuperSpellSaga/Arenas/Arena Definition")]
    public class ArenaDefinition : ScriptableObject
    {
        [SerializeField]
        private Characters.Components.MatchArena prefab;

        [SerializeField]
        private bool requiresPerspectiveCamera;

        [SerializeField]
        private GameObject defeatEffect;

        [SerializeField]
        private AAudioProvider[] backgroundAudioProvider;

        [SerializeField]
        private AAudioProvider backgroundNoise;

        [SerializeField]
        private AAudioProvider wonAudioProvider;

        [SerializeField]
        private AAudioProvider lostAudioProvider;

        public Characters.Components.MatchArena Prefab => prefab;

        public bool RequiresPerspectiveCamera => requiresPerspectiveCamera;

        public GameObject DefeatEffect => defeatEffect;

        public AAudioProvider[] BackgroundAudioProvider => backgroundAudioProvider;

        public AAudioProvider BackgroundNoise => backgroundNoise;

        public AAudioProvider WonAudioProvider => wonAudioProvider;

        public AAudioProvider LostAudioProvider => lostAudioProvider;
    }
}
