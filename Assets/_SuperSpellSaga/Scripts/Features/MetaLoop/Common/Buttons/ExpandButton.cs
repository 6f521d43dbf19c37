/*
 * Two-state button that flips between expanded and collapsed on each click. It swaps which of two
 * visual objects is shown and reports the new state through OnToggle.
 */
using System;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons
{
  public class ExpandButton : BaseButton
  {
    public event Action<bool> OnToggle;
    
    [SerializeField] private GameObject expandVisuals;
    [SerializeField] private GameObject collapseVisuals;

    private bool expanded;
    
    protected override void InitializeWidget()
    {
      base.InitializeWidget();
      AddListener(Toggle);
    }

    protected override void DestroyWidget()
    {
      base.DestroyWidget();
      RemoveListener(Toggle);
    }

    public void Toggle()
    {
      SetState(!expanded);
    }

    /// <summary>
    /// Passing invokeEvent as false syncs the visuals to an outside state without raising OnToggle.
    /// The expand visuals show while collapsed and the collapse visuals while expanded.
    /// </summary>
    public void SetState(bool expanded, bool invokeEvent = true)
    {
      this.expanded = expanded;
      expandVisuals.SetActive(!expanded);
      collapseVisuals.SetActive(expanded);

      if (invokeEvent)
        OnToggle.TryInvoke(expanded);
    }
  }
}
