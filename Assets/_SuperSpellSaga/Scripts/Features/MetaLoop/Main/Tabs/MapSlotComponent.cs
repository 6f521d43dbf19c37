/*
 * Places a map slot in the scene, exposing its serialized definition, that definition's Id as an
 * int, and a settable widget accessor.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
	public class MapSlotComponent : MonoBehaviour
	{
		[SerializeField]
		private MapSlotDefinition definition;
		public MapSlotDefinition Definition => definition;

		public int SlotId => (int)definition.Id;

		public ReferenceAccessor<MapSlotWidget> WidgetAccessor { get; set; }

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.cyan;
			Gizmos.DrawWireCube(transform.position, Vector3.one * 0.1f);
			Gizmos.DrawWireSphere(transform.position, 0.25f);

			// A slot with an unlock reward also gets a 1-unit yellow cube, so rewarded slots stand
			// out in the editor.
			if (definition != null && definition.UnlockReward != null)
			{
				Gizmos.color = Color.yellow;
				Gizmos.DrawWireCube(transform.position, Vector3.one * 1f);
			}
		}
	}
}
