/*
 * Controls a world slice's content by setting its AreaWorldState and its visibility.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
    public interface ISliceContentController
    {
        void SetState(AreaWorldState state);

        void SetVisible(bool isVisible);
    }
}
