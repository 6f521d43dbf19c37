/*
 * Base for clan log messages, exposing their kind.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public interface IClanLogMessage
    {
        EClanLogTypes Type { get; }
    }
}
