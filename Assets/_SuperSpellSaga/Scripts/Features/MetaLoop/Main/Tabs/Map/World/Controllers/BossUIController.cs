/*
 * Drives the map boss's pooled widget. The widget is taken from the factory when the boss becomes
 * visible or is requested through the boss component's WidgetAccessor, and it is given back only
 * when it is neither visible nor referenced. SetState stores the latest world state and pushes
 * boss damage and the derived boss state to the widget: immediately if a widget exists, otherwise
 * on the next Show.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
	public class BossUIController: ISliceContentController
	{
		private readonly MapBossComponent boss;
		private readonly AreaMap map;
		private readonly AreaWorldWidgetFactory factory;
		private readonly AreaWorldLookUp lookUp;

		private MapBossWidget widget;
		private AreaWorldState state;
		private bool isVisible;

		public BossUIController(MapBossComponent boss, AreaMap map, AreaWorldWidgetFactory factory)
		{
			this.map = map;
			this.factory = factory;
			this.lookUp = map.World.LookUp;
			this.boss = boss;
			boss.WidgetAccessor = new ReferenceAccessor<MapBossWidget>(this.Show, this.Hide);
		}

		public void SetState(AreaWorldState state)
		{
			this.state = state;
			if(widget != null)
			{
				UpdateState();	
			}
		}

		private void UpdateState()
		{
			if(state == null)
			{
				return;
			}
			widget.SetBossDamage(state.BossDamage);
			widget.SetState(GetBossState(), true);
		}
		
		public void SetVisible(bool isVisible)
		{
			this.isVisible = isVisible;
			if(isVisible)
			{
				Show();
			}
			else
			{
				Hide();
			}
		}

		private MapBossWidget Show()
		{
			if(widget == null)
			{
				widget = factory.GetBossWidget(map.Boss.transform.position);
				widget.SetBoss(map.Area.AreaBoss);
				UpdateState();
			}
			return widget;
		}
		private void Hide()
		{
			// All three conditions must hold, so a Hide call keeps the widget while it is still
			// visible or while a WidgetAccessor reference is held.
			if(isVisible == false && widget != null && boss.WidgetAccessor.IsReferenced == false)
			{
				factory.Release(widget);
				widget = null;
			}
		}

		private EMapBossStates GetBossState()
		{
			if(state.AreaId == (int)map.Area.Id)
			{
				return state.BossAvailable ? EMapBossStates.Active : EMapBossStates.Locked;
			}
			// For another area, the boss counts as Finished only when the state's area lies later
			// in the lookup order; for example, state area index 4 against this map's index 2
			// gives Finished, and 2 against 4 gives Locked.
			var bossAreaIndex = lookUp.GetAreaIndex(state.AreaId);
			var areaIndex = lookUp.GetAreaIndex((int)map.Area.Id);
			return bossAreaIndex <= areaIndex ? EMapBossStates.Locked : EMapBossStates.Finished;
		}
	}
}
