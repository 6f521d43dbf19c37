/*
 * Execution speeds with explicit values; slower speeds carry larger numbers.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers
{
    public enum ESpellExecutionSpeeds
    {
        Slow = 30,
        Normal = 15,
        Fast = 5
    }
}
