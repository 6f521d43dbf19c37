/*
 * Stores four designer-filled lists of clan icon parts (color gradients, emblems, icons and gems)
 * as a Unity asset and resolves part ids to their definitions. Every id lookup goes through one
 * generic search that matches on each definition's Id and can fall back to the list's first entry.
 * GetRandomIcon builds a ClanIcon by picking one id from each list.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Icons
{
    [CreateAssetMenu(menuName = "SuperSpellSaga/Database/Clan Icon Database")]
    public class ClanIconDatabase : ScriptableObject {
        /// <summary>
        /// Filled in the Inspector; list order matters, because entry 0 is the fallback for unknown
        /// ids.
        /// </summary>
        [SerializeField] private List<ColorGradientDefinition> colorGradients;
        [SerializeField] private List<IconLayerDefinition> emblems;
        [SerializeField] private List<IconLayerDefinition> icons;
        [SerializeField] private List<IconLayerDefinition> gems;

        /// <summary>
        /// Hands out the serialized list itself, so any caller that edits it changes the asset's
        /// data for every other reader.
        /// </summary>
        public List<IconLayerDefinition> GetIcons() {
            return icons;
        }

        public List<IconLayerDefinition> GetEmblems() {
            return emblems;
        }

        public List<IconLayerDefinition> GetGems() {
            return gems;
        }

        public List<ColorGradientDefinition> GetGradients() {
            return colorGradients;
        }

        /// <summary>
        /// With returnDefault set, a missing id falls back to the first entry; otherwise null is
        /// returned.
        /// </summary>
        public IconLayerDefinition GetIcon(int id, bool returnDefault = true) {
            return Get(icons, id, returnDefault);
        }

        public IconLayerDefinition GetEmblem(int id, bool returnDefault = true) {
            return Get(emblems, id, returnDefault);
        }

        public IconLayerDefinition GetGem(int id, bool returnDefault = true) {
            return Get(gems, id, returnDefault);
        }

        public ColorGradientDefinition GetGradient(int id, bool returnDefault = true) {
            return Get(colorGradients, id, returnDefault);
        }

        /// <summary>
        /// Every list must be non-empty, or indexing throws.
        /// </summary>
        public ClanIcon GetRandomIcon() {
            // With int arguments, Random.Range excludes the maximum, so a list of 3 yields index
            // 0, 1 or 2; the entry's Id is stored, not the index.
            return new ClanIcon {
                EmblemId = emblems[Random.Range(0, emblems.Count)].Id,
                GemId = gems[Random.Range(0, gems.Count)].Id,
                IconId = icons[Random.Range(0, icons.Count)].Id,
                GradientId = colorGradients[Random.Range(0, colorGradients.Count)].Id
            };
        }

        /// <summary>
        /// For ids [5, 7], asking for 9 returns the entry with id 5 when returnDefault is set, and
        /// null otherwise.
        /// </summary>
        private T Get<T>(List<T> list, int id, bool returnDefault) where T : ADefinition {
            // Find returns the earliest match, so with duplicate ids the first entry wins.
            var result = list.Find(inList => inList.Id == id);

            // An empty list still gives null, even with returnDefault.
            if (result == null && returnDefault && list.Count > 0) result = list[0];

            return result;
        }
    }
}
