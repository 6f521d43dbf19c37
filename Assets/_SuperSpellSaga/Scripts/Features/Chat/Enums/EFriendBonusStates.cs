/*
 * States of the friend bonus: running, ready to collect, or collected.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Enums
{
    public enum EFriendBonusStates
    {
        Running,
        Collectable,
        Collected
    }
}
