/*
 * Points on a hero where attachments can be anchored.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Helpers
{
    public enum EHeroAttachmentAnchors
    {
        Ground,
        Staff,
        Head,
        Center
    }
}
