/*
 * Writes a configured message to the Unity log and finishes successfully.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spell effect which logs a message via <see cref="Debug.Log(object)"/>
    /// </summary>
    public class DebugLogSpellEffect : ASpellEffect
    {
        private readonly string log;

        public DebugLogSpellEffect(string log)
        {
            this.log = log;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // The class-name prefix marks these lines in the log; nothing about the cast itself is
            // included.
            Debug.Log($"[{nameof(DebugLogSpellEffect)}] {log}");
            // Finishes immediately with Success.
            FinishExecution(SpellEffectResults.DefaultSpellEffectResult.Success);
        }

        public override ISpellEffect Clone()
        {
            return new DebugLogSpellEffect(log);
        }
    }
}
