/*
 * Base for match observers that pairs an idempotent Start and Stop with a violation event. Start
 * sets IsObserving and runs the subclass's Register hook once. Stop runs Unregister once. Repeated
 * calls in the same state return early, so subclasses see Register and Unregister only in
 * alternating pairs.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Helpers;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Observers
{
    public abstract class BaseMatchObserver : IMatchObserver
    {
        public bool IsObserving { get; private set; }

        public event Action<MatchViolation> OnViolationDetected;

        public void Start()
        {
            if (IsObserving)
            {
                return;
            }

            IsObserving = true;
            Register();
        }

        public void Stop()
        {
            if (!IsObserving)
            {
                return;
            }

            IsObserving = false;
            Unregister();
        }
		
		protected abstract void Register();
        protected abstract void Unregister();


        protected void ReportViolation(MatchViolation violation)
        {
            OnViolationDetected.TryInvoke(violation);
        }
    }
}
