/*
 * Selectable that fires onTick once for a short tap and repeatedly while held: first after
 * activationDelay seconds, then every stepDelay seconds. A coroutine started on pointer-down
 * counts the delay down only while the pointer is inside the area, and pointer-up stops it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons
{
  public class LongPressButton : Selectable
  {
    [SerializeField] private UnityEvent onTick;
    [SerializeField] private float activationDelay;
    [SerializeField] private float stepDelay;

    private int ticks;
    private float remainingDelay;

    public UnityEvent OnTick => onTick;

    public bool IsPressed { get; private set; }
    public bool IsInsideArea { get; private set; }

    public override void OnPointerDown(PointerEventData eventData)
    {
      base.OnPointerDown(eventData);

      if (!IsActive() || !IsInteractable())
        return;

      IsPressed = true;

      remainingDelay = activationDelay;
      StartCoroutine(ObserveLongPress());
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
      base.OnPointerUp(eventData);

      StopAllCoroutines();

      IsPressed = false;

      // A release inside the area fires a single tick only if the hold produced none, so a long
      // press gets no extra tick on release; ticks is then reset for the next press.
      if (IsActive() && IsInteractable() && IsInsideArea && ticks == 0)
      {
        InformListeners();
      }

      ticks = 0;
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
      base.OnPointerEnter(eventData);

      IsInsideArea = true;
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
      base.OnPointerExit(eventData);

      IsInsideArea = false;
    }

    private void InformListeners()
    {
      ticks++;
      onTick.Invoke();
    }

    private IEnumerator ObserveLongPress()
    {
      // The loop ends when the press is released or the control stops being interactable, and
      // remainingDelay pauses while the pointer is outside.
      while (IsPressed && IsInteractable())
      {
        if (IsInsideArea)
        {
          remainingDelay -= Time.deltaTime;

          if (remainingDelay <= 0)
          {
            remainingDelay = stepDelay;
            InformListeners();
          }
        }

        yield return null;
      }
    }
  }
}
