/*
 * Groups the name, level, bot definition, skin and area id that describe a bot opponent in a
 * match.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class MatchBotInfo
    {
        public string BotName { get; set; }
        public int Level { get; set; }
        public BotDefinition BotDefinition { get; set; }
        public SkinDefinition SkinDefinition { get; set; }

        public int AreaDefinitionId { get; set; }
    }
}
