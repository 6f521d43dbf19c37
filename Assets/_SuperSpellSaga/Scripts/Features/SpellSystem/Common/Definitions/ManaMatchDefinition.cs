/*
 * Asset bundling the visuals and audio for one mana match type. It holds the spawn trail and its
 * color, grid and card sprites, selection border frames and background color, entry candidate
 * visuals, and an impact audio provider. Both colors default to white.
 */
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [CreateAssetMenu(fileName = "Mana_", menuName = "SuperSpellSaga/Spells/Mana Match")]
    public class ManaMatchDefinition : ScriptableObject
    {
        #region Editor

        [SerializeField] private Transform spawnTrail;
        [SerializeField] private Color trailColor = Color.white;
        [SerializeField] private Sprite miniGridIcon;
        [SerializeField] private Sprite manaCardBackground;
        [SerializeField] private Sprite[] selectionBorderFrames;
        [SerializeField] private Color selectionBackgroundColor = Color.white;
        [SerializeField] private Sprite manaCardIcon;
        [SerializeField] private Transform entryCandidateVisuals;
        [SerializeField] private AAudioProvider impactAudioProvider;

        public Transform SpawnTrail => spawnTrail;

        public Sprite MiniGridIcon => miniGridIcon;

        public Sprite ManaCardBackground => manaCardBackground;

        /// <summary>
        /// Returns the serialized array itself, so callers that change it change the asset's
        /// frames.
        /// </summary>
        public Sprite[] SelectionBorderFrames => selectionBorderFrames;

        public Sprite ManaCardIcon => manaCardIcon;

        public AAudioProvider ImpactAudioProvider => impactAudioProvider;

        public Color SelectionBackgroundColor => selectionBackgroundColor;

        public Color TrailColor => trailColor;

        public Transform EntryCandidateVisuals => entryCandidateVisuals;

        #endregion
    }
}
