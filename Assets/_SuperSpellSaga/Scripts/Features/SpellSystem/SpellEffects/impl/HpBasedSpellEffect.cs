using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Takes the "more hp" branch when the caster has more hitpoints than every target of the cast,
    /// otherwise the "less hp" branch.
    /// </summary>
    public class HpBasedSpellEffect : ASwitchSpellEffect
    {
        public HpBasedSpellEffect(ISpellEffect moreHpEffect, ISpellEffect lessHpEffect)
            : base(moreHpEffect, lessHpEffect)
        {
        }

        protected override bool HasMoreHp(SpellCastVO castVo)
        {
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                if (castVo.Caster.Hitpoints <= target.Player.Hitpoints)
                {
                    return false;
                }
            }

            return true;
        }

        public override ISpellEffect Clone()
        {
            return new HpBasedSpellEffect(CloneOrNull(MoreHpEffect), CloneOrNull(LessHpEffect));
        }
    }
}
