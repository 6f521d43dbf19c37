using Assets._SuperSpellSaga.Scripts.Meta.Map;

namespace _SuperSpellSaga.Scripts.Features.MetaLoop.WorldMap
{
    /// <summary>
    /// Called with the quest of a clicked quest list cell.
    /// </summary>
    public delegate void QuestCellClickedCallback(MapReward quest);
}
