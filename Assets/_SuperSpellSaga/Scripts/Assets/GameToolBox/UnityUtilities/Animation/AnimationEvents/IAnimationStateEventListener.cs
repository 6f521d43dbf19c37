/*
 * Lets an object receive animator state events, given the event type and the state's short name
 * hash.
 */
using UnityUtilities.Animation.AnimationEvents.Helpers;

namespace Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents
{
    public interface IAnimationStateEventListener
    {
        void OnStateEventOccured(EAnimatorStateEventTypes stateEventTypes, int stateShortNameHash);
    }
}
