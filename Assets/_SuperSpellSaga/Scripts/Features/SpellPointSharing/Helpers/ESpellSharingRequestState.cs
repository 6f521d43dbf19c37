/*
 * States of a spell sharing request, from requestable, through blocking reasons, to collectable.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers
{
    public enum ESpellSharingRequestState
    {
        CanBeRequested,

        NotRequestable,

        Cooldown,

        LevelDifference,

        OtherRequestRunning,

        Collectable
    }
}
