/*
 * Filters the caster's card deck once per cast through Fits. Then, for each target, it draws count
 * cards from that candidate list and dispatches a SpawnGridEntrySignal per draw with a fresh
 * SimpleSpellCard copy. Each draw asks the match randomizer for the target's player, so targets
 * are drawn for separately and the same card may come up more than once.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spawns count copies of cards from the caster's deck on each target's grid, each drawn with
    /// the target's match randomizer from the cards whose spell is of one of the categories, of
    /// one of the mana types and has all the meta information (an empty or missing list does not
    /// filter). Fails when no card of the deck fits.
    /// </summary>
    public class SpawnSpellCopySpellEffect : ASpellEffect
    {
        private readonly SpellCategoryDefinition[] categories;
        private readonly ManaDefinition[] manaTypes;
        private readonly EEffectMetaInformation[] meta;
        /// <summary>
        /// How many cards are spawned per target; zero or less spawns none, but the effect still
        /// reports Success once candidates exist.
        /// </summary>
        private readonly ObscuredInt count;
        private readonly ESpawnSources source;

        public SpawnSpellCopySpellEffect(SpellCategoryDefinition[] categories, ManaDefinition[] manaTypes, EEffectMetaInformation[] meta, ObscuredInt count, ESpawnSources source)
        {
            this.categories = categories;
            this.manaTypes = manaTypes;
            this.meta = meta;
            this.count = count;
            this.source = source;
        }

        public override void Execute(SpellCastVO castVo)
        {
            List<ISpellCard> candidates = new List<ISpellCard>();
            // Every matching deck card becomes a candidate, so a spell that appears on two cards
            // is listed twice.
            foreach (ISpellCard card in castVo.Caster.CardDeck)
            {
                if (Fits(card.SpellDefinition))
                {
                    candidates.Add(card);
                }
            }

            // Checked before any spawn, so either nothing is spawned or every target gets its
            // draws.
            if (candidates.Count == 0)
            {
                FinishExecution(DefaultSpellEffectResult.Failure);
                return;
            }

            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                for (int i = 0; i < count; i++)
                {
                    // Model and randomizer are fetched on each draw, for the target's player.
                    ISpellCard card = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(target.Player).GetRandom(candidates);
                    GlobalContext.GetSignal<GridSystem.Signals.SpawnGridEntrySignal>().Dispatch(
                        new GridEntrySpawnVO(source, (int) card.SpellDefinition.Id, target.Player, castVo.EffectProxy, new SpellEntryAttachment(new SimpleSpellCard(card.Level, card.SpellDefinition))));
                }
            }

            FinishExecution(DefaultSpellEffectResult.Success);
        }

        private bool Fits(SpellDefinition spell)
        {
            // Each filter applies only when its list is non-empty: categories holding one category
            // C with an empty manaTypes keeps every spell of category C, whatever its mana type.
            if (categories != null && categories.Length > 0 && System.Array.IndexOf(categories, spell.Category) < 0)
            {
                return false;
            }

            if (manaTypes != null && manaTypes.Length > 0 && System.Array.IndexOf(manaTypes, spell.ManaType) < 0)
            {
                return false;
            }

            // The meta check is delegated to the definition and skipped for a null or empty list.
            return meta == null || meta.Length == 0 || spell.HasMeta(meta);
        }

        public override ISpellEffect Clone()
        {
            // The clone references the same filter arrays.
            return new SpawnSpellCopySpellEffect(categories, manaTypes, meta, count, source);
        }
    }
}
