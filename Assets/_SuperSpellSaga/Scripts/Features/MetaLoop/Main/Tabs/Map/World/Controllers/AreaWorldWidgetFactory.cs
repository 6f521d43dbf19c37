/*
 * Hands out the map's world-space widgets for stages, slots, bosses and ranked heroes from one
 * component pool per type, placing each under a shared container at a world position and a
 * per-type scale, and clones reward widgets by condition type. Each typed getter goes through the
 * generic Get, which parents and positions the pooled widget. Each Release overload first clears
 * the widget (stage, boss) or hides it (ranked hero) where needed, then returns it to its pool.
 * Reward widgets are fresh instances and never pass through a pool.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Domain.Configs.Map;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using UnityEngine;
using UnityUtilities.Pooling;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
	public class AreaWorldWidgetFactory: ISlotRewardWidgetFactory
	{
		private readonly Dictionary<EConditionType, SlotRewardWidget> rewardWidgetLookUp;
		private readonly Transform container;
		private readonly float stageScaling;
		private readonly float slotScaling;
		private readonly float bossScaling;

		private readonly ComponentPool<MapRankedHeroWidget> rankedHeroPool;
		private readonly ComponentPool<MapStageWidget> stagePool;
		private readonly ComponentPool<MapSlotWidget> slotPool;
		private readonly ComponentPool<MapBossWidget> bossPool;
		
		public AreaWorldWidgetFactory(Prefabs prefabs, Transform container)
		{
			this.container = container;
			this.rankedHeroPool = new ComponentPool<MapRankedHeroWidget>(prefabs.RankedHeroWidget, 3) { DisableInPool = false, Reparent = false };
			this.stagePool = new ComponentPool<MapStageWidget>(prefabs.StageWidget, 20) { DisableInPool = false, Reparent = false };
			this.slotPool = new ComponentPool<MapSlotWidget>(prefabs.SlotWidget, 30) { DisableInPool = false, Reparent = false };
			this.bossPool = new ComponentPool<MapBossWidget>(prefabs.BossWidget, 3) { DisableInPool = false, Reparent = false };
			this.stageScaling = prefabs.StageScaling;
			this.slotScaling = prefabs.SlotScaling;
			this.bossScaling = prefabs.BossScaling;

			// Indexer assignment means a later prefab with the same condition type replaces an
			// earlier one instead of throwing.
			this.rewardWidgetLookUp = new Dictionary<EConditionType, SlotRewardWidget>(EConditionTypeComparer.Instance);
			foreach(var rewardWidget in prefabs.SlotRewardWidgets)
			{
				this.rewardWidgetLookUp[rewardWidget.RewardConditionType] = rewardWidget;
			}

		}
		
		public MapBossWidget GetBossWidget(Vector2 worldPosition)
		{
			return Get(bossPool, worldPosition, bossScaling);
		}
		
		public MapStageWidget GetStageWidget(Vector2 worldPosition)
		{
			return Get(stagePool, worldPosition, stageScaling);
		}
		
		public MapSlotWidget GetSlotWidget(Vector2 worldPosition)
		{
			return Get(slotPool, worldPosition, slotScaling);
		}

		public MapRankedHeroWidget GetRankedHeroWidget(Vector2 worldPosition)
		{
			// Ranked heroes have no scaling of their own and reuse the slot scale.
			return Get(rankedHeroPool, worldPosition, slotScaling);
		}
		
		public SlotRewardWidget InstantiateWidget(MapReward reward)
		{
			if (reward == null)
			{
				return null;
			}
			// A condition type with no registered prefab gives null, as a null reward does.
			if (rewardWidgetLookUp.TryGetValue(reward.RewardDefinition.ConditionType, out SlotRewardWidget rewardWidget))
			{
				var widget = Object.Instantiate(rewardWidget);
				widget.Initialize();
				return widget;
			}
			return null;
		}
		

		public void Release(MapSlotWidget widget)
		{
			Release(widget, slotPool);
		}
		public void Release(MapStageWidget widget)
		{
			widget.Clear();
			Release(widget, stagePool);
		}
		public void Release(MapBossWidget widget)
		{
			widget.Clear();
			Release(widget, bossPool);
		}
		public void Release(MapRankedHeroWidget widget)
		{
			widget.Hide(true);
			Release(widget, rankedHeroPool);
		}

		private T Get<T>(ComponentPool<T> pool, Vector2 worldPosition, float scaling) where T : Component
		{
			var widget = pool.Get();
			// worldPositionStays is false, so the widget's old world transform is not kept;
			// position and scale are set right after.
			widget.transform.SetParent(container, false);
			// Converts the world point into the container's local space and flattens it onto the
			// container plane; for example, an unrotated, unscaled container at (10, 0, 5) and
			// world point (12, 3) give (2, 3, -5), then (2, 3, 0).
			var localPosition = container.InverseTransformPoint(worldPosition);
			localPosition.z = 0;
			widget.transform.localPosition = localPosition;
			widget.transform.localScale = Vector3.one * scaling;
			return widget;
		}

		private void Release<T>(T instance, ComponentPool<T> pool) where T : Component
		{
			pool.Pool(instance);
		}
		
		[Serializable]
		public class Prefabs
		{
			public MapRankedHeroWidget RankedHeroWidget;
			public MapStageWidget StageWidget;
			public MapSlotWidget SlotWidget;
			public float SlotScaling;
			public MapBossWidget BossWidget;
			public float BossScaling;
			public List<SlotRewardWidget> SlotRewardWidgets;
			/// <summary>
			/// Only StageScaling has a default; SlotScaling and BossScaling are 0 unless set in the
			/// serialized data.
			/// </summary>
			public float StageScaling = 1;
		}
		
		
	}
}
