/*
 * Runtime state for the map tab, registered as an IRuntimeState. It holds the player profile
 * snapshot last shown and a list of scheduled map transitions, whose contents stay mutable.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers
{
    public class MapTabRuntimeState : IRuntimeState
    {
        public PlayerProfileSnapshot LastShownSnapshot { get; set; }
        public readonly List<MapTransition> ScheduledTransitions = new List<MapTransition>();
    }
}
