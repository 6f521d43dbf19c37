/*
 * Whether a clan is present, plus that clan's name and ClanIcon.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities; 

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public interface IClanInfo
    {
        bool HasClan { get; }

        string Name { get; }

        ClanIcon Icon { get; }
    }
}
