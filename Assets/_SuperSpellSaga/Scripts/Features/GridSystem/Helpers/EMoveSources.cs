/*
 * What moved a grid entry: gravity or an effect.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers
{
    public enum EMoveSources
    {
        Gravity,
        Effect
    }
}
