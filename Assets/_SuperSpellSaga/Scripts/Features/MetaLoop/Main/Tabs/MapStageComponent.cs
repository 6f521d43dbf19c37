/*
 * Marks a map stage in the scene, exposing its serialized definition, the definition's Id as an
 * int, a settable StageNumber and a widget accessor.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
	public class MapStageComponent : MonoBehaviour
	{
		[SerializeField]
		private StageDefinition definition;
		public int StageId => (int)definition.Id;
		public StageDefinition Definition => definition;

		public int StageNumber { get; set; }

		public ReferenceAccessor<MapStageWidget> WidgetAccessor { get; set; }

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere(transform.position, 0.25f);
			Gizmos.DrawWireCube(transform.position, Vector3.one * 1f);

			// This matrix moves the origin to the stage and turns 45 degrees about Z. The cube
			// drawn at Vector3.zero therefore shows as a diamond over the axis-aligned cube.
			Gizmos.matrix = Matrix4x4.TRS(transform.position, Quaternion.Euler(0f, 0f, 45f), Vector3.one);
			Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 1f);
		}
	}
}
