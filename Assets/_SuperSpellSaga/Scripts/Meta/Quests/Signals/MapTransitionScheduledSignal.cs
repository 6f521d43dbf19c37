/*
 * Declares two MapTransition signals: one asks for a transition to be scheduled, the other
 * announces that it was scheduled.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals
{
    public class MapTransitionScheduledSignal : Signal<MapTransition> { }
    public class ScheduleMapTransitionSignal : Signal<MapTransition> { }
}
