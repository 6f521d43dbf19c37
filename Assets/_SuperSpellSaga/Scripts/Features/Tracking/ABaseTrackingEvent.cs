/*
 * Base types for tracking handlers that listen to game events and forward analytics data. Each
 * arity variant pairs a public EventReceived entry point with an abstract OnEventReceived that
 * subclasses implement. The entry point wraps that call in a try/catch, so a failing handler is
 * logged under the shared logger instead of escaping into whatever raised the event. Subclasses
 * build a TrackingData and call Send, which looks up the TrackingService in GlobalContext when it
 * is called. The observable variants reuse the two-argument form as an old/new value pair.
 */
using System;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking
{
    public abstract class ABaseTrackingEvent {

        /// <summary>
        /// Static on the non-generic base, so one logger instance is shared by every subclass and
        /// every generic variant.
        /// </summary>
        protected static Galbezo.Scripts.Logger.IGalbezoLogger LOGGER = Galbezo.Scripts.Logger.LogManager.GetLogger(typeof(ABaseTrackingEvent));

        /// <summary>
        /// The service is fetched on every call rather than cached, so Send only works once a
        /// TrackingService is registered in GlobalContext.
        /// </summary>
        public void Send(TrackingData trackingData)
        {
            GlobalContext.GetService<TrackingService>().SendTrackingData(trackingData);
        }
    }

    public abstract class AEmptyTrackingEvent : ABaseTrackingEvent
    {
        public abstract void OnEventReceived();

        public void EventReceived()
        {
            // Any exception from the subclass handler stops here and is logged as "Tracking
            // Error"; the caller sees a normal return.
            try
            {
                OnEventReceived();
            }
            catch (Exception ex)
            {
                LOGGER.LogException("Tracking Error", ex);
            }
        }
    }

    public abstract class ABaseTrackingEvent<T> : ABaseTrackingEvent
    {
        public abstract void OnEventReceived(T t1);

        public void EventReceived(T t1)
        {
            try
            {
                OnEventReceived(t1);
            }
            catch (Exception ex)
            {
                LOGGER.LogException("Tracking Error", ex);
            }
        }
    }

    public abstract class ABaseTrackingEvent<T1, T2> : ABaseTrackingEvent
    {
        public abstract void OnEventReceived(T1 t1, T2 t2);

        public void EventReceived(T1 t1, T2 t2)
        {
            try
            {
                OnEventReceived(t1, t2);
            }
            catch (Exception ex)
            {
                LOGGER.LogException("Tracking Error", ex);
            }
        }
    }

    public abstract class ABaseTrackingEvent<T1, T2, T3> : ABaseTrackingEvent
    {
        public abstract void OnEventReceived(T1 t1, T2 t2, T3 t3);

        public void EventReceived(T1 t1, T2 t2, T3 t3)
        {
            try
            {
                OnEventReceived(t1, t2, t3);
            }
            catch (Exception ex)
            {
                LOGGER.LogException("Tracking Error", ex);
            }
        }
    }

    public abstract class ABaseTrackingEvent<T1, T2, T3, T4> : ABaseTrackingEvent
    {
        public abstract void OnEventReceived(T1 t1, T2 t2, T3 t3, T4 t4);

        public void EventReceived(T1 t1, T2 t2, T3 t3, T4 t4)
        {
            try
            {
                OnEventReceived(t1, t2, t3, t4);
            }
            catch (Exception ex)
            {
                LOGGER.LogException("Tracking Error", ex);
            }
        }
    }

    public abstract class AObservableTrackingEvent<T> : ABaseTrackingEvent<T, T>
    {
        /// <summary>
        /// Re-declared abstract only to name the two parameters as the observable's old and new
        /// value.
        /// </summary>
        public abstract override void OnEventReceived(T oldValue, T newValue);
    }

    /// <summary>
    /// Unlike the other variants, these handlers have no EventReceived wrapper, so exceptions from
    /// them are not caught in this class.
    /// </summary>
    public abstract class AObservableListTrackingEvent<T> : ABaseTrackingEvent
    {
        public abstract void OnAddEventReceived(T oldValue);
        public abstract void OnRemoveEventReceived(T oldValue);
    }
}
