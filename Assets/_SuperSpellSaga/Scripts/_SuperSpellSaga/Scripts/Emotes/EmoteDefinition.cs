/*
 * Describes one emote as an inspector-authored asset: name, rarity, icon, an asset path to a
 * PlayableComponent prefab, whether bots may use it, and the contexts it fits. Assets are created
 * through the asset menu and read through the read-only properties, while HasContext checks the
 * context list.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using _SuperSpellSaga.Scripts.Features.Emotes;
using UnityEngine;

namespace _SuperSpellSaga.Scripts.Emotes
{
    [CreateAssetMenu(fileName = "Emote_EmoteName", menuName = "SuperSpellSaga/Emote")]
    public class EmoteDefinition : ADefinition
    {
        /// <summary>
        /// Situations an emote can be tagged for; one emote may list several.
        /// </summary>
        public enum EmoteContext
        {
            HELLO,
            POSITIVE,
            NEGATIVE
        }

        [SerializeField]
        private string emoteName;
        [SerializeField]
        private RarityDefinition rarity;
        [SerializeField]
        private Sprite icon;
        [SerializeField]
        [AssetPath(typeof(PlayableComponent))]
        private string emoteComponent;
        [SerializeField]
        private bool usedByBots = false;
        [SerializeField]
        private EmoteContext[] context;

        public string EmoteName => emoteName;
        public RarityDefinition Rarity => rarity;
        public EmoteContext[] Context => context;
        public Sprite Icon => icon;
        public string EmotePrefabPath => emoteComponent;
        /// <summary>
        /// Linear scan of the serialized contexts; returns false when the array is empty or holds
        /// no match.
        /// </summary>
        public bool HasContext(EmoteContext emoteContext)
        {
            foreach (var contextEntry in context)
            {
                if (contextEntry == emoteContext)
                    return true;
            }
            return false;
        }
        public bool UsedByBots => usedByBots;
    }
}
