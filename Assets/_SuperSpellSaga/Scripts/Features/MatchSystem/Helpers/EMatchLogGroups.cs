/*
 * Byte-backed log groups: SpellSystem is 1 and Grid is 4, and the members after Grid follow as 5
 * through 10.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers
{
    public enum EMatchLogGroups : byte
    {
        SpellSystem = 1,

        Grid = 4,

        Gravity,

        Input,

        Bot,

        Error,

        Debug,

        Connection
    }
}
