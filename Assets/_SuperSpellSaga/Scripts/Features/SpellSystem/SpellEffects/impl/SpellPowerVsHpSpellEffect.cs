using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Takes the "more hp" branch when every target has more hitpoints than the cast's power (the
    /// hit would not finish it), otherwise the "less hp" branch.
    /// </summary>
    public class SpellPowerVsHpSpellEffect : ASwitchSpellEffect
    {
        public SpellPowerVsHpSpellEffect(ISpellEffect moreHpEffect, ISpellEffect lessHpEffect)
            : base(moreHpEffect, lessHpEffect)
        {
        }

        protected override bool HasMoreHp(SpellCastVO castVo)
        {
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                if (target.Player.Hitpoints <= target.Power)
                {
                    return false;
                }
            }

            return true;
        }

        public override ISpellEffect Clone()
        {
            return new SpellPowerVsHpSpellEffect(CloneOrNull(MoreHpEffect), CloneOrNull(LessHpEffect));
        }
    }
}
