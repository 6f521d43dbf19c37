using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spawns count mana entries on the grid of each target, each of a mana type drawn from the
    /// given types with the target's match randomizer (so every client draws the same). The n-th
    /// entry goes to the n-th given cell when cells are given, else wherever the grid puts it.
    /// Without a given source the entries count as spawned by an effect.
    /// </summary>
    public class SpawnManaCardSpellEffect : ASpellEffect
    {
        private readonly List<ManaDefinition> manaTypes;
        private readonly ObscuredInt count;
        private readonly ESpawnSources source;
        private readonly List<GridCoordinates> coordinates;

        public SpawnManaCardSpellEffect(IEnumerable<ManaDefinition> manaTypes, ObscuredInt count, ESpawnSources source = ESpawnSources.Effect, List<GridCoordinates> coordinates = null)
        {
            this.manaTypes = new List<ManaDefinition>(manaTypes);
            this.count = count;
            this.source = source;
            this.coordinates = coordinates;
        }

        public override void Execute(SpellCastVO castVo)
        {
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                for (int i = 0; i < count; i++)
                {
                    ManaDefinition manaType = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(target.Player).GetRandom(manaTypes);
                    GridEntrySpawnVO spawnVo = new GridEntrySpawnVO(source, (int) manaType.Id, target.Player, castVo.EffectProxy, new ManaEntryAttachment(manaType));
                    if (coordinates != null && i < coordinates.Count && coordinates[i].IsValid())
                    {
                        spawnVo.CoordinateX = coordinates[i].X;
                        spawnVo.CoordinateY = coordinates[i].Y;
                    }

                    GlobalContext.GetSignal<GridSystem.Signals.SpawnGridEntrySignal>().Dispatch(spawnVo);
                }
            }

            FinishExecution(DefaultSpellEffectResult.Success);
        }

        public override ISpellEffect Clone()
        {
            return new SpawnManaCardSpellEffect(manaTypes, count, source, coordinates);
        }
    }
}
