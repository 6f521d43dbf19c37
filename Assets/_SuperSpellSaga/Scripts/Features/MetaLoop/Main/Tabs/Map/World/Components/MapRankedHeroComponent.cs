/*
 * Holds a ranked hero's inspector-set username, its score and rank, and the WidgetAccessor that
 * RankedHeroUIController assigns so other code can request and release the hero's map widget.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components
{
    public class MapRankedHeroComponent : MonoBehaviour
    {
        [SerializeField]
        private string username;

        public ReferenceAccessor<MapRankedHeroWidget> WidgetAccessor { get; set; } = null;
        public int Score { get; set; }
        public int Rank { get; set; }

        public string UserName
        {
            get { return username; }
        }

    }
}
