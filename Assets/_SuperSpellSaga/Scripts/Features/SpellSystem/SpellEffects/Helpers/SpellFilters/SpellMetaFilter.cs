using Collections.Filtering.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Helpers.SpellFilters
{
    /// <summary>
    /// Accepts the spells whose definition reports the given meta, as the spell entry filter on
    /// the grid does.
    /// </summary>
    public class SpellMetaFilter : IFilter<SpellDefinition>
    {
        private readonly EEffectMetaInformation[] meta;

        public SpellMetaFilter(EEffectMetaInformation[] meta)
        {
            this.meta = meta;
        }

        public bool Accepts(SpellDefinition data)
        {
            return data != null && data.HasMeta(meta);
        }
    }
}
