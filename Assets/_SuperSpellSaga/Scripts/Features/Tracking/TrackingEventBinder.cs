/*
 * Static helpers that connect signals and observables to tracking handlers. There is one Bind
 * overload per argument count, so the compiler matches the signal's parameter types to the
 * handler's. Each overload registers the handler's EventReceived wrapper, which keeps its
 * exception logging in place. Only observable bindings have an Unbind.
 */
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking
{
    public class TrackingEventBinder
    {
        public static void Bind(Signal signal, AEmptyTrackingEvent trackingEvent)
        {
            signal.AddListener(trackingEvent.EventReceived);
        }

        public static void Bind<T1>(Signal<T1> signal, ABaseTrackingEvent<T1> trackingEvent)
        {
            signal.AddListener(trackingEvent.EventReceived);
        }

        public static void Bind<T1, T2>(Signal<T1, T2> signal, ABaseTrackingEvent<T1, T2> trackingEvent)
        {
            signal.AddListener(trackingEvent.EventReceived);
        }

        public static void Bind<T1, T2, T3>(Signal<T1, T2, T3> signal, ABaseTrackingEvent<T1, T2, T3> trackingEvent)
        {
            signal.AddListener(trackingEvent.EventReceived);
        }

        public static void Bind<T1, T2, T3, T4>(Signal<T1, T2, T3, T4> signal,
            ABaseTrackingEvent<T1, T2, T3, T4> trackingEvent)
        {
            signal.AddListener(trackingEvent.EventReceived);
        }

        /// <summary>
        /// The observable delivers old and new values, so it pairs with the two-argument handler
        /// typed &lt;T, T&gt;.
        /// </summary>
        public static void Bind<T>(IObservable<T> observable, ABaseTrackingEvent<T, T> trackingEvent)
        {
            observable.Subscribe(trackingEvent.EventReceived);
        }

        public static void Unbind<T>(IObservable<T> observable, ABaseTrackingEvent<T, T> trackingEvent)
        {
            // The method group builds a new delegate, but one made from the same instance method
            // and target compares equal to the delegate given to Subscribe.
            observable.Unsubscribe(trackingEvent.EventReceived);
        }
    }
}
