/*
 * Clan log message carrying a text message and a member level.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public interface ITextClanLogMessage : IClanLogMessage
    {
        int MemberLevel { get; }
        string Message { get; }
    }
}
