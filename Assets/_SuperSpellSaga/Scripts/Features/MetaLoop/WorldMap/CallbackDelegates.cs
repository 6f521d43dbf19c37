/*
 * Callbacks for a click on any AWidget subtype, and for a quest list tied to a frame widget and an
 * area definition.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WorldMap
{
    public delegate void WidgetClickedCallback<T>(T widget) where T : AWidget;

    public delegate void QuestListCallback(WorldMapFrameWidget frameWidget, Meta.Definitions.AreaDefinition areaDefinition);
}
