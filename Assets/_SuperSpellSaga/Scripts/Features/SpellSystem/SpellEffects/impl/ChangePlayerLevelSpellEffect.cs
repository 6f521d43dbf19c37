/*
 * Moves each target's level by a fixed delta, clamped between 1 and the maximum level reported by
 * PlayerLevelService. When resetChargeBar is set, a fixed negative XP change is also applied to
 * each target afterwards.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spell effect which changes the player level.
    /// </summary>
    public class ChangePlayerLevelSpellEffect : ASpellEffect
    {
        private readonly ObscuredInt levelDelta;
        private readonly ObscuredBool resetChargeBar;

        public ChangePlayerLevelSpellEffect(ObscuredInt levelDelta, ObscuredBool resetChargeBar)
        {
            this.levelDelta = levelDelta;
            this.resetChargeBar = resetChargeBar;
        }

        public override void Execute(SpellCastVO castVo)
        {
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                // Example: level 3 with a delta of -5 gives -2, which the clamp raises to 1; with
                // a maximum of 10, level 9 plus 4 is lowered to 10.
                ObscuredInt levelResult = (ObscuredInt) (target.Player.Level + levelDelta);
                levelResult = (ObscuredInt) Mathf.Clamp(levelResult, 1, GlobalContext.GetService<PlayerLevelService>().GetMaximalPlayerLevel());

                target.Player.SetLevel(levelResult);

                if (resetChargeBar)
                {
                    // Runs after SetLevel, so the XP change applies to the already adjusted level.
                    target.Player.EarnXp(-999);
                }
            }

            base.Execute(castVo);
        }

        public override ISpellEffect Clone()
        {
            return new ChangePlayerLevelSpellEffect(levelDelta, resetChargeBar);
        }
    }
}
