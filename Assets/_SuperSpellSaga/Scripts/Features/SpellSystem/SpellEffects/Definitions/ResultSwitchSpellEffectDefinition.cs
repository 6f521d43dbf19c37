/*
 * Runs sourceEffect and then picks a follow-up effect according to how it turned out. Each
 * follow-up is turned into a callback only when its definition is assigned; otherwise null is
 * passed for that branch.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
  [CreateAssetMenu(fileName = "SpellEffect_Switch", menuName = "SuperSpellSaga/Spells/Effects/Result Switch", order = 82)]
  public class ResultSwitchSpellEffectDefinition : ASpellEffectDefinition
  {
    [SerializeField] private ASpellEffectDefinition sourceEffect;
    [SerializeField] private ASpellEffectDefinition successFollowUp;
    [SerializeField] private ASpellEffectDefinition failureFollowUp;

    public override ISpellEffect GetEffect()
    {
      // Left null when successFollowUp is unassigned, and OnSpellEffectSuccessfullSpellEffect
      // receives that null as the success callback.
      Func<ISpellEffectResult, ISpellEffect> successUp = null;
      if (successFollowUp != null)
      {
        successUp = CreateSucessFollowUp;
      }
      
      Func<ISpellEffectResult, ISpellEffect> failureUp = null;
      if (failureFollowUp != null)
      {
        failureUp = CreateFailureFollowUp;
      }
      
      // sourceEffect is built right away, so it must be assigned. The follow-ups are built later,
      // when their callbacks are invoked.
      return new OnSpellEffectSuccessfullSpellEffect(sourceEffect.GetEffect(), successUp, failureUp);
    }

    /// <summary>
    /// Both callbacks ignore the result and call GetEffect on their definition every time they are
    /// invoked.
    /// </summary>
    private ISpellEffect CreateSucessFollowUp(ISpellEffectResult result) { return successFollowUp.GetEffect(); }

    private ISpellEffect CreateFailureFollowUp(ISpellEffectResult result) { return failureFollowUp.GetEffect(); }
  }
}
