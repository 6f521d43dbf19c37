/*
 * Boss marker on the map that carries only a MapBossWidget accessor, which other code assigns.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
	public class MapBossComponent : MonoBehaviour
	{
		public ReferenceAccessor<MapBossWidget> WidgetAccessor { get; set; }
	}
}
