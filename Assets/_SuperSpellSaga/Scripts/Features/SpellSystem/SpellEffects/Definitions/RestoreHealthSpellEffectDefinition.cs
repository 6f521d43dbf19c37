/*
 * Builds a three-step sequence: spawn the heal visual, play the heal audio, then change hitpoints.
 * isHeal picks the last step. When true, the target is healed by the amount given by
 * MissingTargetHealthPowerProvider. When false, SetHitpointsSpellEffect is used with fixed
 * arguments.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.PowerProviders;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
  [CreateAssetMenu(fileName = "SpellEffect_Restore", menuName = "SuperSpellSaga/Spells/Effects/Heal/Restore Health", order = 82)]
  public class RestoreHealthSpellEffectDefinition : ASpellEffectDefinition
  {
    /// <summary>
    /// Defaults to false, so a new asset takes the SetHitpointsSpellEffect branch unless this is
    /// switched on.
    /// </summary>
    [SerializeField] private bool isHeal = false;

    [SerializeField] private PrefabVisualizer healVisualizer;

    [SerializeField] private SpellAudioDefinition healAudio;

    public override ISpellEffect GetEffect()
    {
      var effects = new List<ISpellEffect>();

      // Visuals and audio are added before the hitpoint step, so they come first in the sequence;
      // Clone is called again on every GetEffect call.
      effects.Add(new VisualsSpawnerSpellEffect(healVisualizer.Clone()));
      effects.Add(new AudioSpellEffect(healAudio));

      if (isHeal)
      {
        effects.Add(new HealSpellEffect(new MissingTargetHealthPowerProvider()));
      }
      else
      {
        // In the parameter order that SetHitpointsSpellEffectDefinition uses, this means not
        // handled as damage, 100 percent, static delta 0 and max delta 0.
        effects.Add(new SetHitpointsSpellEffect(false, 100, 0, 0));
      }

      return new SpellEffectSequence(effects);
    }
  }
}
