/*
 * Button that appears once a scroll list has moved away from a configured origin position, and
 * that scrolls the list back there over scrollTime with linear easing when clicked. Visibility is
 * re-evaluated on initialization, whenever the normalized scroll position moves noticeably, and
 * when the global entries-changed signal names this button's scroller. The button shows only if
 * the distance from the origin exceeds minimalRequiredOffset and the list content has at least
 * minEntries children.
 */
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons
{
  public sealed class ListOriginButton : AWidget
  {
    /// <summary>
    /// Values are the z rotation in degrees that Setup applies to the icon.
    /// </summary>
    public enum EDirection
    {
      Up = 90,
      Right = 0,
      Down = 270,
      Left = 180
    }

    [SerializeField] private BaseButton button;

    [Header("Setup Fields")]
    [SerializeField] private DynamicListScroller scroller;
    [SerializeField] private Vector2 originPosition;
    [SerializeField] private RectTransform iconTransform;
    [SerializeField] private float minimalRequiredOffset = 0.025f;
    [SerializeField] private float scrollTime = 0.5f;
    
    private int minEntries = 1;

    private Transform contentContainer;
    private Vector2 lastScrollPosition;
    
    private ScrollRect ScrollRect => scroller.ScrollRect;
    private int EntryCount => contentContainer.childCount;

    /// <summary>
    /// InitializeWidget subscribes to the ScrollRect of whichever scroller is assigned at that
    /// time, so a different scroller passed here is only tracked if Setup runs before
    /// initialization.
    /// </summary>
    public void Setup(DynamicListScroller scroller, Vector2 originPosition, float scrollTime, float minimalRequiredOffset, EDirection direction, int minEntries)
    {
      this.scroller = scroller;
      this.originPosition = originPosition;
      this.scrollTime = scrollTime;
      this.minimalRequiredOffset = minimalRequiredOffset;
      this.minEntries = minEntries;
      iconTransform.eulerAngles = new Vector3(0, 0, (int)direction);
    }

    protected override void InitializeWidget()
    {
      base.InitializeWidget();
      button.AddListener(OnClick);
      ScrollRect.onValueChanged.AddListener(OnScroll);

      // The entry count is the number of children under the scroll content.
      contentContainer = ScrollRect.content.transform;
      GlobalContext.GetSignal<DynamicListEntriesChangedSignal>().AddListener(OnListEntriesChanged);
      
      UpdateVisibility();
    }

    protected override void DestroyWidget()
    {
      button.RemoveListener(OnClick);
      ScrollRect.onValueChanged.RemoveListener(OnScroll);
      GlobalContext.GetSignal<DynamicListEntriesChangedSignal>().RemoveListener(OnListEntriesChanged);

      base.DestroyWidget();
    }

    private void OnClick()
    {
      scroller.ScrollToPosition(originPosition, ScrollParams.Create(scrollTime, Ease.Linear, false));
    }

    private void OnScroll(Vector2 delta)
    {
      // onValueChanged passes the normalized position, not a delta; re-evaluation is skipped until
      // the position has moved more than 0.01 from the one seen at the last update.
      if ((delta - lastScrollPosition).magnitude > 0.01f)
        UpdateVisibility();
    }

    private void OnListEntriesChanged(DynamicListScroller scroller)
    {
      if (scroller == this.scroller)
        UpdateVisibility();
    }

    public void UpdateVisibility()
    {
      // Uses the x axis for horizontal lists and y otherwise.
      int axis = ScrollRect.horizontal ? 0 : 1;
      lastScrollPosition = ScrollRect.normalizedPosition;
      // Negative offsets, when the list sits beyond the origin, count as zero.
      float offset = Mathf.Max(0, GetOffset(axis));
      int entryCount = EntryCount;

      bool closeEnough = offset <= minimalRequiredOffset;
      bool hasRequiredNumberOfEntries = entryCount >= minEntries;
      
      button.gameObject.SetActive(!closeEnough & hasRequiredNumberOfEntries);
    }

    private float GetOffset(int axis)
    {
      // The factor flips the sign so the result is the distance from an origin at either end. With
      // origin 1 and position 0.9 it is (0.9 - 1) * -1 = 0.1, which is above the default 0.025 and
      // shows the button; with origin 0 it is simply the position.
      return (ScrollRect.normalizedPosition[axis] - originPosition[axis]) * (1-2 * originPosition[axis]);
    }
  }
}
