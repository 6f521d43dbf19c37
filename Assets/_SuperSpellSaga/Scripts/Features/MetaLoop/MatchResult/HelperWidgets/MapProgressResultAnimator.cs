using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
    /// <summary>
    /// The animator of the map progress result. Its animations report their key moments (show the
    /// stage points, the hero rank, the team bonus, ...) through animation events, which reach the
    /// listeners registered for that event.
    /// </summary>
    public class MapProgressResultAnimator : MonoBehaviour
    {
        public enum AnimatorEvents
        {
            ShowStagePointsWidget,
            ShowHeroRankWidget,
            ShowTeamBonusWidget,
            PlayWinnerHeroVictory,
            UpdateHeroRank,
            UpdateTeamBonus
        }

        public static class States
        {
            public static readonly int ShowState = Animator.StringToHash("Show");
            public static readonly int MaxRankUp = Animator.StringToHash("MaxRankUp");
        }

        private static readonly int MaxRankUpTrigger = Animator.StringToHash("MaxRankUp");

        [SerializeField]
        private Animator animator;

        private readonly Dictionary<AnimatorEvents, Action> listeners = new Dictionary<AnimatorEvents, Action>();

        public Animator Animator => animator;

        public void AddEventListener(AnimatorEvents animatorEvent, Action listener)
        {
            listeners.TryGetValue(animatorEvent, out Action current);
            listeners[animatorEvent] = current + listener;
        }

        public void RemoveEventListener(AnimatorEvents animatorEvent, Action listener)
        {
            if (listeners.TryGetValue(animatorEvent, out Action current))
            {
                listeners[animatorEvent] = current - listener;
            }
        }

        public void ShowMaxRankUp()
        {
            animator.SetTrigger(MaxRankUpTrigger);
        }

        /// <summary>
        /// Called by the animations' events with the event's name.
        /// </summary>
        private void Event_Dispatch(string eventName)
        {
            if (Enum.TryParse(eventName, out AnimatorEvents animatorEvent)
                && listeners.TryGetValue(animatorEvent, out Action listener) && listener != null)
            {
                listener();
            }
        }
    }
}
