/*
 * Declares a signal carrying a MapSlot whose state has just changed.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals
{
    public class MapSlotUpdatedSignal : Signal<MapSlot> { }
}
