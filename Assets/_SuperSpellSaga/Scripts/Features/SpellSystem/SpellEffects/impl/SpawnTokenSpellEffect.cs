using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spawns count tokens on the grid of each target, at the given cell or (with an undefined
    /// cell) wherever the grid puts them. The caster owns the tokens, the effect proxy spawns
    /// them, and they get the level of the cast's card. Succeeds when at least one token was
    /// spawned; a full grid takes none.
    /// </summary>
    public class SpawnTokenSpellEffect : ASpellEffect
    {
        private readonly ESpawnSources source;
        private readonly TokenDefinition token;
        private readonly ObscuredInt count;
        private readonly GridCoordinates coordinate;

        public SpawnTokenSpellEffect(ESpawnSources source, TokenDefinition token, ObscuredInt count, GridCoordinates coordinate)
        {
            this.source = source;
            this.token = token;
            this.count = count;
            this.coordinate = coordinate;
        }

        public override void Execute(SpellCastVO castVo)
        {
            SpawnTokenEffectComponent component = new SpawnTokenEffectComponent(source, token, coordinate);
            component.Caster = castVo.Caster;

            bool spawned = false;
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                for (int i = 0; i < count; i++)
                {
                    if (component.Execute(target.Player, castVo.EffectProxy, castVo.Card.Level))
                    {
                        spawned = true;
                    }
                }
            }

            FinishExecution(spawned ? DefaultSpellEffectResult.Success : DefaultSpellEffectResult.Failure);
        }

        public override ISpellEffect Clone()
        {
            return new SpawnTokenSpellEffect(source, token, count, coordinate);
        }
    }
}
