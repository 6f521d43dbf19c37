/*
 * Game load model: reload flags and a count of game reloads.
 */
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GameLoading.Models
{
    public interface IGameLoadModel : IModel
    {
        bool IsReload { get; }
        bool IsReloading { get; }
        int GameReloadCounter { get; }
    }
}
