using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Widgets
{
    /// <summary>
    /// The map tab's button that opens the world map.
    /// </summary>
    public class WorldMapButton : BaseButton
    {
    }
}
