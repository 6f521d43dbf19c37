/*
 * ScriptableObject database of clan regions. It holds a fixed undefined region, a fixed
 * international region and a list of other regions. GetRegionByCode resolves a code against these
 * and falls back to the undefined region. GetRegions lists them all, with the undefined region
 * optionally first.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Constants;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Icons {
    [CreateAssetMenu(menuName = "SuperSpellSaga/Database/ClanRegion Database")]
    public class ClanRegionDatabase : ScriptableObject {
        [SerializeField] private ClanRegion undefinedRegion;
        [SerializeField] private ClanRegion internationalRegion;
        [SerializeField] private List<ClanRegion> regions;

        public ClanRegion International {
            get { return internationalRegion; }
        }

        public ClanRegion Undefined {
            get { return undefinedRegion; }
        }

        public List<ClanRegion> Regions {
            get { return regions; }
        }
        
        public ClanRegion GetRegionByCode(string regionCode) {
            // The two fixed regions are checked before the list, so they win over any list entry
            // with the same code. Within the list, the first match wins. An unknown or null code
            // returns undefinedRegion.
            if (regionCode == undefinedRegion.RegionCode) {
                return undefinedRegion;
            }
            if (regionCode == internationalRegion.RegionCode) {
                return internationalRegion;
            }
            foreach (var region in regions) {
                if (region.RegionCode == regionCode) {
                    return region;
                }
            }
            return undefinedRegion;
        }

        /// <summary>
        /// Yields lazily: undefined first (when asked for), then international, then the list in
        /// its stored order.
        /// </summary>
        public IEnumerable<ClanRegion> GetRegions(bool includeUndefined) {
            if (includeUndefined) {
                yield return undefinedRegion;
            }
            yield return internationalRegion;
            foreach (var region in regions) {
                yield return region;
            }
        }
    }
}
