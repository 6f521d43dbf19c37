/*
 * Reads one cast parameter as an untyped object and turns it into a spell card through GetCard. It
 * then dispatches a SpawnGridEntrySignal for each target's player, carrying a spell attachment
 * built from that card. The spawn itself happens in the listeners of that signal. The effect
 * finishes with Success right after dispatching, or with Failure before any dispatch when no card
 * can be derived.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spawns, on each target's grid, the spell the cast carries in the given parameter: the card
    /// of a cast (e.g. the cast that triggered this one), a card, or a spell definition (at the
    /// level of this cast's card). Fails when the parameter holds no spell.
    /// </summary>
    public class SpawnDynamicSpellSpellEffect : ASpellEffect
    {
        private readonly ESpawnSources source;
        private readonly ESpellCastParameters parameter;

        public SpawnDynamicSpellSpellEffect(ESpawnSources source, ESpellCastParameters parameter)
        {
            this.source = source;
            this.parameter = parameter;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // A missing parameter falls back to null, which GetCard turns into null and thus into
            // Failure.
            ISpellCard card = GetCard(castVo, castVo.GetSpellCastParameter<object>(parameter, null));
            if (card == null)
            {
                FinishExecution(DefaultSpellEffectResult.Failure);
                return;
            }

            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                // A fresh card per target gives every spawned entry its own card object with the
                // same level and definition.
                SimpleSpellCard spawnedCard = new SimpleSpellCard(card.Level, card.SpellDefinition);
                GlobalContext.GetSignal<GridSystem.Signals.SpawnGridEntrySignal>().Dispatch(
                    new GridEntrySpawnVO(source, (int) card.SpellDefinition.Id, target.Player, castVo.EffectProxy, new SpellEntryAttachment(spawnedCard)));
            }

            FinishExecution(DefaultSpellEffectResult.Success);
        }

        private static ISpellCard GetCard(SpellCastVO castVo, object value)
        {
            // The checks run from the most specific source: a cast yields its card, a card is used
            // as is, a bare definition is wrapped. Any other type, or null, yields null.
            SpellCastVO sourceCast = value as SpellCastVO;
            if (sourceCast != null)
            {
                return sourceCast.Card;
            }

            ISpellCard card = value as ISpellCard;
            if (card != null)
            {
                return card;
            }

            SpellDefinition spell = value as SpellDefinition;
            // A bare definition takes the level of the current cast's card, e.g. a level 4 cast
            // spawns the definition at level 4.
            return spell != null ? new SimpleSpellCard(castVo.Card.Level, spell) : null;
        }

        public override ISpellEffect Clone()
        {
            return new SpawnDynamicSpellSpellEffect(source, parameter);
        }
    }
}
