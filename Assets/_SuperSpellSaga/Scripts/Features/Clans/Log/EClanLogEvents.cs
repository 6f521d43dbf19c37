/*
 * Kinds of clan log events, plus a static class of string keys for the parameters such events
 * carry: area, hero rank, hero and skin.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log
{
    public enum EClanLogEvents
    {
        Join,
        Leave,
        Promotion,
        Demotion,
        Kick,
        AreaUnlocked,
        SkillRankReached,
    }
}

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log
{
    public static class EventClanLogParams
    {
        public const string AreaId    = "areaId";
        public const string HeroRank  = "heroRank";
        public const string HeroId    = "heroId";
        public const string SkinId    = "skinId";
    }
}
