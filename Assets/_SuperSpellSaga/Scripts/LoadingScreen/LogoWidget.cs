/*
 * Puts the logo animator into "Idle", advances it one second at once and raises ShownEvent
 * synchronously during widget initialization, so listeners must subscribe beforehand.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.LoadingScreen
{
  public class LogoWidget : AWidget
  {
    [SerializeField] private Animator animator;

    public event Action ShownEvent;

    protected override void InitializeWidget()
    {
      base.InitializeWidget();

      animator.Play("Idle");
      animator.Update(1.0f);

      OnShown();
    }

    private void OnShown()
    {
      ShownEvent?.Invoke();
    }
  }
}
