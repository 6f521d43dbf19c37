/*
 * Mutable record of one candidate spell built by a bot. It holds the ordered entry ids, the
 * resulting spell and chain, and working scores; the flag and numbers use anti-cheat obscured
 * types.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Bots.impl
{
    public class BotSpellBuildData
    {
        /// <summary>
        /// Computed on every read from EntryIdList, so it always matches the current number of ids.
        /// </summary>
        public int Length => EntryIdList.Count;

        public ObscuredBool IsValid = true;

        public ObscuredInt TempReactionValue = 0;
        public ObscuredInt TempPriority = 0;

        /// <summary>
        /// Only the reference is readonly; ids can still be added to or removed from the list.
        /// </summary>
        public readonly List<int> EntryIdList = new List<int>();


        public SpellDefinition Spell;
        public SpellChain SpellChain;
        public ObscuredInt SpellValue;
        public ObscuredInt SpellPower;
        public ObscuredLong SpellBuildHash;
    }
}
