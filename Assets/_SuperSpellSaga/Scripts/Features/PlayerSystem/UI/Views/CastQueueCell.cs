/*
 * List cell for one queued spell cast, showing its icon and playing show and hide animations
 * through the animator's IsVisible flag. Hide stores a callback that runs once the animator leaves
 * its "Hide" state.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Filters.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using UnityEngine;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;
using Image = UnityEngine.UI.Image;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
  public class CastQueueCell : ListCellRenderer<SpellCastVO>
  {
    private static readonly int IsVisible = Animator.StringToHash("IsVisible");

    [SerializeField]
    private Image spellIcon;

    [SerializeField]
    private Animator animator;

    private Action hideCallback;

    public void Show()
    {
      // Registers OnHidden for when the animator leaves the "Hide" state; that is how Hide learns
      // its animation has finished.
      this.animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, "Hide", this.OnHidden);
      this.animator.SetBool(CastQueueCell.IsVisible, true);
    }


    public void Hide(Action finishedCallback)
    {
      // Only the latest callback is kept; an earlier pending one is overwritten.
      this.hideCallback = finishedCallback;
      this.animator.SetBool(CastQueueCell.IsVisible, false);
    }

    public void SetIcon(Sprite icon, Material material)
    {
      this.spellIcon.sprite = icon;
      this.spellIcon.material = material;
    }

    private void OnHidden()
    {
      this.hideCallback.TryInvoke();
      // Cleared after use so a later exit from the "Hide" state does not run the same callback
      // again.
      this.hideCallback = null;
    }
  }
}
