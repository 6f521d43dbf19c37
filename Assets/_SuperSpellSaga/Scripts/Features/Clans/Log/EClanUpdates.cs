/*
 * Kinds of clan update, such as member changes, spell requests and edits.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log
{
    public enum EClanUpdates
    {
        MemberJoined,
        MemberLeft,
        MemberLevelChange,
        SpellRequestStarted,
        SpellShared,
        SpellRequestCollected,
        Modified
    }
}
