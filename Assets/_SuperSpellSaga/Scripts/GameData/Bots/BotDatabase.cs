/*
 * Holds the arena bot list and fallback names as an asset, and looks bots up by id.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.GameData.Bots
{
    [CreateAssetMenu(fileName = "BotDatabase", menuName = "SuperSpellSaga/BotDatabase")]
    public class BotDatabase : ScriptableObject
    {
        public List<BotDefinition> ArenaBots;
        public List<ObscuredString> ArenaBotFallbackNames;

        /// <summary>
        /// List.Find returns the first matching bot, or null when none match, so callers must
        /// handle a missing id.
        /// </summary>
        public BotDefinition GetArenaBot(ObscuredLong id) =>
            ArenaBots.Find(bot => (int)bot.Id == (long)id);
    }
}
