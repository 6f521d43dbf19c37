/*
 * Shows the world map as a scrolled column of area frames: frames past the current area are
 * locked, and the active frame is scrolled to and drawn on top. InitializeView and every return to
 * the foreground rebuild the frames from MapProgressService. The first open ever, tracked in
 * PlayerPrefs, jumps to the last frame and scrolls to the active one after a delay.
 * OpenAreaDetails makes a frame the active one, reorders siblings and sorting orders so it sits on
 * top, and scrolls to it. The visibility callbacks toggle components and special visuals and lower
 * the sorting order to -1 while the dialog is invisible.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WorldMap
{
	public sealed class WorldMapDialog : ADialog
	{
		[SerializeField]
		private MultiComponentToggleWidget componentToggle;

		[SerializeField]
		private SortingGroup sortingGroup;

		[SerializeField]
		private List<WorldMapFrameWidget> frameWidgets;

		[SerializeField]
		private List<GameObject> specialVisuals;

		[SerializeField]
		private ScrollRectScroller scrollRectScroller;

		[SerializeField]
		private float focusOffset = -0.1f;

		[SerializeField]
		[Assets.Source.Prefabed.PrefabLink]
		private Button closeButton;

		private WorldMapFrameWidget activeQuestWidget;

		/// <summary>
		/// Read lazily from the game state and replaced whenever UserUpdatedSignal delivers a new
		/// profile.
		/// </summary>
		private List<MapSlot> mapSlots;

		private List<MapSlot> MapSlots
		{
			get
			{
				return mapSlots ?? (mapSlots = GlobalContext.GetModel<IGameState>().User.MapSlots);
			}
			set
			{
				mapSlots = value;
			}
		}

		protected override void InitializeView()
		{
			base.InitializeView();
			GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnProfileUpdated);
			InitializeMapData();
			// The intro plays only while the flag is 0; it is set and saved right away, so it
			// plays once.
			if (PlayerPrefs.GetInt("playedWorldmapIntro", 0) == 0)
			{
				// Jumps instantly to the last frame so the intro coroutine can scroll from there
				// to the active frame.
				WorldMapFrameWidget widget = frameWidgets[frameWidgets.Count - 1];
				scrollRectScroller.JumpTo(widget.RectTransform);
				StartCoroutine(FirstOpenRoutine());
				PlayerPrefs.SetInt("playedWorldmapIntro", 1);
				PlayerPrefs.Save();
			}
			else
			{
				// activeQuestWidget was set by InitializeMapData above.
				FocusFrame(activeQuestWidget);
			}
		}

		protected override void DestroyView()
		{
			base.DestroyView();
			GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnProfileUpdated);
		}

		private void OnProfileUpdated(User profile)
		{
			MapSlots = profile.MapSlots;
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			closeButton.onClick.AddListener(OnCloseButtonPress);
		}

		protected override void OnClose()
		{
			// Stopping coroutines first keeps a pending intro scroll from running after the dialog
			// has closed.
			StopAllCoroutines();
			closeButton.onClick.RemoveListener(OnCloseButtonPress);
			base.OnClose();
		}

		protected override void OnBecomeVisible()
		{
			base.OnBecomeVisible();
			componentToggle.ToggleComponents(true);
			sortingGroup.sortingOrder = 0;
			foreach (GameObject specialVisual in specialVisuals)
			{
				specialVisual.SetActive(true);
			}
		}

		protected override void OnBecomeInvisible()
		{
			componentToggle.ToggleComponents(false);
			sortingGroup.sortingOrder = -1;
			foreach (GameObject specialVisual in specialVisuals)
			{
				specialVisual.SetActive(false);
			}
			base.OnBecomeInvisible();
		}

		protected override void OnBecomeForeground()
		{
			base.OnBecomeForeground();
			InitializeMapData();
		}

		private IEnumerator FirstOpenRoutine()
		{
			yield return new WaitForSeconds(1.5f);
			// Waits 1.5 seconds, then starts a 1.5 second scroll; the trailing wait only holds the
			// coroutine until the scroll is done.
			FocusFrame(activeQuestWidget, 1.5f);
			yield return new WaitForSeconds(1.5f);
		}

		private void InitializeMapData()
		{
			AreaDefinition selectedAreaDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;
			// One is subtracted to get a frame index. Example: an area index of 3 gives 2, so
			// frames 0 to 2 are unlocked and frames 3 and up are locked.
			int currentLevelIndex = GlobalContext.GetService<MapProgressService>().GetCurrentAreaIndex() - 1;
			// On the first build the current area's frame becomes active; after that the
			// previously active frame keeps its index.
			int activeIndex = (activeQuestWidget == null) ? currentLevelIndex : frameWidgets.IndexOf(activeQuestWidget);
			for (int i = 0; i < frameWidgets.Count; i++)
			{
				bool flag = i > currentLevelIndex;
				WorldMapFrameWidget worldMapFrameWidget = frameWidgets[i];
				// Every frame is reset to zero notifications and given the database's first area
				// definition.
				worldMapFrameWidget.UpdateIndicators(0);
				worldMapFrameWidget.Initialize(selectedAreaDefinition, OnNotificationClicked, OnFrameClicked, flag);
				if (i == activeIndex)
				{
					activeQuestWidget = worldMapFrameWidget;
				}
			}
		}

		private void FocusFrame(WorldMapFrameWidget widget, float duration = 0.5f)
		{
			Vector2 normalizedPosition = scrollRectScroller.GetNormalizedPosition(widget.RectTransform);
			// The default focusOffset of -0.1 shifts the normalized target down from the frame's
			// own position.
			normalizedPosition.y += focusOffset;
			scrollRectScroller.ScrollTo(normalizedPosition, ScrollParams.Create(duration, Ease.Linear, false));
			SortWidgets(frameWidgets.IndexOf(widget));
		}

		private void SortWidgets(int selectedIndex)
		{
			// Each widget's order is assigned one iteration later, once the next running value is
			// known. Example with four frames and selectedIndex 1: the running values are 1, 2, 1,
			// 0, and frames 0, 1 and 2 get orders 5, 6 and 5, so the selected frame is highest.
			// thisIsSelected marks the iteration that assigns the selected widget and sets both
			// mask flags for it.
			WorldMapFrameWidget worldMapFrameWidget = null;
			int num = 0;
			for (int i = 0; i < frameWidgets.Count; i++)
			{
				int nextSortingOrder = ((i > selectedIndex) ? (num - 1) : (num + 1));
				bool thisIsSelected = i - 1 == selectedIndex;
				bool abovePrevious = thisIsSelected || nextSortingOrder < num;
				bool aboveNext = thisIsSelected || nextSortingOrder > num;
				if (worldMapFrameWidget != null)
				{
					worldMapFrameWidget.SetSortingOrder(num + frameWidgets.Count, abovePrevious, aboveNext);
				}
				worldMapFrameWidget = frameWidgets[i];
				num = nextSortingOrder;
			}
		}

		public void OpenAreaDetails(WorldMapFrameWidget frameWidget, bool forceUpdateCurrent = false)
		{
			// Reselecting the active frame is a no-op unless forced; frame clicks always force it.
			if (!forceUpdateCurrent && frameWidget == activeQuestWidget)
			{
				return;
			}
			if (activeQuestWidget != null)
			{
				int value = frameWidgets.IndexOf(activeQuestWidget);
				// Returns the previous active frame to its list position among siblings before the
				// new one is moved to the last sibling slot.
				activeQuestWidget.transform.SetSiblingIndex(value);
			}
			frameWidget.transform.SetSiblingIndex(frameWidgets.Count - 1);
			activeQuestWidget = frameWidget;
			int index = frameWidgets.IndexOf(frameWidget);
			// FocusFrame sorts again with the same index, so the result is unchanged.
			SortWidgets(index);
			FocusFrame(frameWidget);
		}

		private void OnNotificationClicked(WorldMapFrameWidget framewidget, AreaDefinition areaDefinition)
		{
			// Only records the widget; the frame's quest icon handler then calls the frame
			// callback, which opens the details.
			activeQuestWidget = framewidget;
		}

		private void OnFrameClicked(WorldMapFrameWidget widget)
		{
			OpenAreaDetails(widget, forceUpdateCurrent: true);
		}

		private void OnCloseButtonPress()
		{
			RequestClose();
		}
	}
}
