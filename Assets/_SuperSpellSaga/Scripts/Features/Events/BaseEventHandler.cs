/*
 * Adapts untyped IEventHandler calls to typed ones. Each public entry logs the event Id, casts the
 * event to T and forwards it to the abstract overload a subclass implements.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Events
{
    using Galbezo.Scripts.Logger;

    public abstract class BaseEventHandler<T> : IEventHandler
        where T : GalbezoEvent
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(BaseEventHandler<T>));

        public void ExecuteStart(GalbezoEvent galbezoEvent)
        {
            LOGGER.LogInfo("Starting Event {0}", galbezoEvent.Id);
            // An event that isn't a T throws InvalidCastException at this cast.
            this.ExecuteStart((T)galbezoEvent);
        }

        public void ExecuteEnd(GalbezoEvent galbezoEvent)
        {
            LOGGER.LogInfo("Ending Event {0}", galbezoEvent.Id);
            this.ExecuteEnd((T)galbezoEvent);
        }

        public abstract void ExecuteStart(T galbezoEvent);

        public abstract void ExecuteEnd(T galbezoEvent);
    }
}
