/*
 * Marks a map position for a ranked hero. The rank comes from the serialized field, while the
 * score and the widget accessor are assigned from outside at runtime.
 */
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map
{
    public class MapRankedHeroComponent : MonoBehaviour
    {
        [SerializeField] private int rank;

        public int Rank => rank;

        public PlayerScore Score { get; set; }

        public ReferenceAccessor<MapRankedHeroWidget> WidgetAccessor { get; set; }

        /// <summary>
        /// Draws a small yellow cube and a sphere of radius 0.25 at the marker so it can be seen in
        /// the editor.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(transform.position, Vector3.one * 0.1f);
            Gizmos.DrawWireSphere(transform.position, 0.25f);
        }
    }
}
