/*
 * Serializable description of one tutorial spawn entry. A type tag says whether it stands for a
 * spell, mana or a token, and the column and matching definition fields are exposed through
 * read-only properties.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs
{
    [Serializable]
    public class TutorialEntrySpawnVO
    {
        #region Tutorial Token VO
        public class TutorialTokenSpawnVO
        {
            public ObscuredInt Column;
        }
        #endregion

        public enum EEntryTypes
        {
            Spell,
            Mana,
            Token
        }

        public EEntryTypes EntryType => entryType;
        public ObscuredInt Column => column;
        public ManaDefinition Mana => mana;
        /// <summary>
        /// Builds a new SimpleSpellCard from 1 and the spell definition on every access.
        /// </summary>
        public ISpellCard Spell => new SimpleSpellCard(1, spell);
        public TokenDefinition Token => token;

        #region Serialized data ==============================

        [UnityEngine.SerializeField]
        private EEntryTypes entryType;

        [UnityEngine.SerializeField]
        private ObscuredInt column;

        [UnityEngine.SerializeField]
        private ManaDefinition mana;

        [UnityEngine.SerializeField]
        private SpellDefinition spell;

        [UnityEngine.SerializeField]
        private TokenDefinition token;

        #endregion
    }
}
