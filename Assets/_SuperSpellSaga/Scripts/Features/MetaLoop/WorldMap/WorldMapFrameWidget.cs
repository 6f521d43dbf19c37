/*
 * Represents one area frame on the world map. It tints its sprites gray when locked, shows a
 * notification badge with a count, and sets its sorting order and mask objects for layering.
 * Clicks are forwarded to callbacks supplied in Initialize; a click on the quest icon fires the
 * quest list callback and then the frame callback.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WorldMap
{
	public class WorldMapFrameWidget : AWidget
	{
		private static readonly Color UnlockedColor = Color.white;

		private static readonly Color LockedColor = Color.gray;

		public Animator animator;

		[HideInInspector]
		public AreaDefinition areaDefinition;

		[SerializeField]
		private SpriteRenderer[] frameSprites;

		[SerializeField]
		private Button frameButton;

		[SerializeField]
		private Button questListButton;

		[SerializeField]
		private TMP_Text notificationAmountText;

		[SerializeField]
		private GameObject notificationIcon;

		[SerializeField]
		private GameObject upMask;

		[SerializeField]
		private GameObject downMask;

		[SerializeField]
		private SortingGroup sortingGroup;

		private WidgetClickedCallback<WorldMapFrameWidget> frameClickedCallback;

		private QuestListCallback questListCallback;

		public bool IsLocked { get; private set; }

		public void SetLock(bool locked)
		{
			IsLocked = locked;
			SpriteRenderer[] array = frameSprites;
			for (int i = 0; i < array.Length; i++)
			{
				array[i].color = (locked ? LockedColor : UnlockedColor);
			}
		}

		public void SetSortingOrder(int order, bool aboveNext, bool abovePrevious)
		{
			// Masks are optional; a missing mask object is skipped.
			sortingGroup.sortingOrder = order;
			if (upMask != null)
			{
				upMask.SetActive(aboveNext);
			}
			if (downMask != null)
			{
				downMask.SetActive(abovePrevious);
			}
		}

		public void Initialize(AreaDefinition area, QuestListCallback questListCallback, WidgetClickedCallback<WorldMapFrameWidget> frameClickedCallback, bool isLocked)
		{
			Initialize();
			// With a null area the callbacks are not stored and the frame is locked and hidden, so
			// its clicks do nothing.
			if (area != null)
			{
				areaDefinition = area;
				this.questListCallback = questListCallback;
				this.frameClickedCallback = frameClickedCallback;
				questListButton.onClick.AddListener(OnQuestIconClicked);
				frameButton.onClick.AddListener(OnFrameClicked);
				SetLock(isLocked);
			}
			else
			{
				SetLock(true);
				base.gameObject.SetActive(false);
			}
		}

		public void UpdateIndicators(int notificationCount)
		{
			// The badge is hidden at zero, but the count text is still updated.
			notificationIcon.gameObject.SetActive(notificationCount > 0);
			notificationAmountText.SetLocalizedText(new LocalizedNumber(notificationCount, false));
		}

		public void OnQuestIconClicked()
		{
			// Both callbacks are null-checked because Initialize with a null area leaves them
			// unset.
			if (questListCallback != null)
			{
				questListCallback(this, areaDefinition);
			}
			OnFrameClicked();
		}

		public void OnFrameClicked()
		{
			if (frameClickedCallback != null)
			{
				frameClickedCallback(this);
			}
		}
	}
}
