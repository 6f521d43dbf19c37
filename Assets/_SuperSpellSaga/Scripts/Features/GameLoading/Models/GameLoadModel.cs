/*
 * Stores reload state for game loading; IsReload is derived from the reload counter.
 */
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GameLoading.Models
{
    public class GameLoadModel : IGameLoadModel, IModel
    {
        public bool IsReload
        {
            // A counter of zero or below counts as a first load.
            get { return GameReloadCounter > 0; }
        }

        public bool IsReloading { get; set; }

        public int GameReloadCounter { get; set; }
    }
}
