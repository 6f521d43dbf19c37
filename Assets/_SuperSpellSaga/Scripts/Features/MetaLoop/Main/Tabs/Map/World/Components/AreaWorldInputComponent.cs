/*
 * Turns a click on this UI object into a world position and passes it to the callback set by
 * Setup. Awake makes sure a NonDrawingGraphic raycast target exists, so clicks are received. The
 * stage, slot and boss input areas are the configured values multiplied by the scaling from
 * SetAspectRatioScaling. That scaling is 0 until set, so all three read 0 before then.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using UnityUtilities.Extensions;
using _SuperSpellSaga.Scripts.Game.UI;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components
{
  public class AreaWorldInputComponent : MonoBehaviour, IPointerClickHandler
  {
    public float AspectRatioScaling { get; private set; }

    [SerializeField]
    private float stageInputArea;
    public float StageInputArea
    {
      get { return this.stageInputArea * AspectRatioScaling; }
    }

    [SerializeField]
    private float slotInputArea;
    public float SlotInputArea
    {
      get { return this.slotInputArea * AspectRatioScaling; }
    }

    [SerializeField]
    private float bossInputArea;
    public float BossInputArea
    {
      get { return this.bossInputArea * AspectRatioScaling; }
    }

    private Action<Vector2> clickCallback;

    private void Awake()
    {
      this.RequireComponent<NonDrawingGraphic>().raycastTarget = true;
    }

    public void SetAspectRatioScaling(float scaling)
    {
      this.AspectRatioScaling = scaling;
    }

    public void Setup(Action<Vector2> callback)
    {
      this.clickCallback = callback;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      var screenPosition = eventData.position;
      // The camera that handled the press converts the screen point; the Vector3 result narrows to
      // Vector2, dropping z.
      this.clickCallback?.TryInvoke(eventData.pressEventCamera.ScreenToWorldPoint(screenPosition));
    }
  }
}
