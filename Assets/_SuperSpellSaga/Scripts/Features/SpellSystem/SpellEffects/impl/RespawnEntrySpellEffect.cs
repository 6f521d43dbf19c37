/*
 * Spawns a fixed grid-entry attachment at a fixed coordinate on the grid of every player the
 * target selector picks. Each spawn goes through SpawnGridEntryComponent, with the cast's caster
 * as the source and ActiveSpell as the spawn source. The selector, coordinate and attachment are
 * set once in the constructor. Clone passes the same selector and attachment references into the
 * new instance.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets.GameToolBox.GameUtilities.Pooling.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    public class RespawnEntrySpellEffect : ASpellEffect
    {
        private readonly IGridEntryAttachment entry;
        private readonly ISpellTargetSelector target;
        private readonly GridCoordinates coordinate;
        
        public RespawnEntrySpellEffect(ISpellTargetSelector target, GridCoordinates coordinate, IGridEntryAttachment entry) : base()
        {
            this.target = target;
            this.coordinate = coordinate;
            this.entry = entry;
        }

        public override void Execute(SpellCastVO castVo)
        {
            var effectComponent  = new SpawnGridEntryComponent();
            // The player list comes from a pool and is handed back after the loop, so it must not
            // be kept past this call.
            var targets = ListPool<SuperSpellPlayer>.Get();
            target.SelectTargets(castVo, targets);

            foreach (var player in targets)
            {
                // The same player is passed as both the second and third argument.
                effectComponent.Execute(castVo.Caster, player, player, ESpawnSources.ActiveSpell, entry, coordinate);
            }
            ListPool<SuperSpellPlayer>.Pool(targets);
            

            base.Execute(castVo);
        }

        public override ISpellEffect Clone()
        {
            return new RespawnEntrySpellEffect(target, coordinate, entry);
        }
    }
}
