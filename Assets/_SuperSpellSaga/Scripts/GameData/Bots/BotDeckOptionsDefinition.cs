/*
 * Defines an asset holding alternative bot decks, each a spell array with a flag about mana types.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions.Visitor;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.GameData.Bots
{
    [CreateAssetMenu(fileName = "BotDeckOption_", menuName = "SuperSpellSaga/Bots/Deck Option")]
    public class BotDeckOptionsDefinition : ADefinition
    {
        /// <summary>
        /// Each entry is one complete candidate deck; this asset does not choose among them.
        /// </summary>
        [SerializeField] private DeckOption[] deckOptions;

        public DeckOption[] DeckOptions => deckOptions;
        [Serializable]
        public class DeckOption
        {
            [SerializeField] public SpellDefinition[] spells;
            /// <summary>
            /// New entries start with the flag off.
            /// </summary>
            [SerializeField] public ObscuredBool IgnoreManaTypes = false;

            public DeckOption() { }
        }
    }
}
