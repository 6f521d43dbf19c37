using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs
{
    /// <summary>
    /// Pairs a definition with a level; the id comes from the definition.
    /// </summary>
    public class SimpleSpellCard : ISpellCard, IEquatable<ISpellCard>
    {
        #region Fields

        private readonly ObscuredInt level;
        private readonly SpellDefinition spellDefinition;

        #endregion

        #region Constructor

        public SimpleSpellCard(ObscuredInt level, SpellDefinition spellDefinition)
        {
            this.level = level;
            this.spellDefinition = spellDefinition;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The Id of this spell. Every spell should have a unique ID. But no garantee can be made for this.
        /// </summary>
        public ObscuredInt CardId => spellDefinition.Id;

        /// <summary>
        /// The level of how experienced the player is with this spell.
        /// This affects its power
        /// </summary>
        public ObscuredInt Level => level;

        public SpellDefinition SpellDefinition => spellDefinition;

        #endregion

        /// <summary>
        /// Equality compares definition ids only, ignoring level, so the same spell at two levels
        /// counts as equal. A null argument throws.
        /// </summary>
        public bool Equals(ISpellCard other)
        {
            return SpellDefinition.Id == other.SpellDefinition.Id;
        }
    }
}
