/*
 * Strategy names a bot can use when choosing what to cast.
 */
namespace Assets._SuperSpellSaga.Scripts.GameData.Bots
{
    public enum EBotReactionCastStrategy
    {
        EFFICIENT,
        STRONGEST,
        REACTION,
        MINVALUE,
        PASSIVE
    }
}
