using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.PowerProviders
{
    /// <summary>
    /// Extracts a power value from a spell.
    /// </summary>
    public interface IPowerProvider
    {
        /// <summary>
        /// Works out an integer power for a single cast target.
        /// </summary>
        int GetPower( SpellCastTargetVO data );
    }
}
