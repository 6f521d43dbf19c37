/*
 * Model returning the RandomGenerator to use for a given match player.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models
{
    public interface IMatchRandomizeModel : IModel
    {
        RandomGenerator GetRandomizer(SuperSpellPlayer player);
    }
}
