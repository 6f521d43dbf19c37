/*
 * Builds a FlareEvent from a backend event record: the base parser fills the shared fields, then
 * the given priority is set after it.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;

namespace Assets._SuperSpellSaga.Scripts.Features.Events.Flare {
    public class FlareEvent : GalbezoEvent {
        public static FlareEvent Parse (BackendGalbezoEvent toParse, int priority) {
            return Parse(toParse, priority, new FlareEvent ());
        }
        
        /// <summary>
        /// Takes a caller-made instance so a subclass such as SpecialOfferEvent can run this
        /// parsing on its own type.
        /// </summary>
        public static FlareEvent Parse (BackendGalbezoEvent toParse, int priority, FlareEvent parsed) {
            Parse (toParse, parsed);
            parsed.Priority = priority;
            return parsed;
        }
    }
}
