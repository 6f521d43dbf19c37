/*
 * Counts charges that refill one at a time up to a maximum. A Cooldown runs for each missing
 * charge. When it finishes, one charge is added and the Cooldown restarts only while charges are
 * still below the maximum. SetCooldownTime restores both values from outside data.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class StackingCooldown
    {
        public int MaxStackCount { get; }
        public readonly Cooldown Cooldown;
        public Observable<int> CurrentStackCount { get; }
        private readonly float cooldownDuration;
        
        public StackingCooldown(int maxStackCount, TimeSpan cooldownDuration)
            : this(maxStackCount, (float)cooldownDuration.TotalSeconds)
        { }

        public StackingCooldown(int maxStackCount, float cooldownDuration)
        {
            Cooldown = new Cooldown();
            Cooldown.OnFinished += OnCooldownFinished;

            CurrentStackCount = new Observable<int> { Value = 0 };
            MaxStackCount = maxStackCount;
            this.cooldownDuration = cooldownDuration;
        }

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(StackingCooldown));

        /// <summary>
        /// With a maximum of 3 and a 60 s duration, finishing at 1 charge gives 2 and restarts at
        /// 60 s. Finishing at 2 gives 3 and stops. At the maximum, nothing changes.
        /// </summary>
        private void OnCooldownFinished()
        {
            if (CurrentStackCount.Value < MaxStackCount)
            {
                CurrentStackCount.Value++;

                if (CurrentStackCount.Value < MaxStackCount)
                {
                    Cooldown.SetSecondsLeft(cooldownDuration);
                }
                
                LOGGER.LogDebug("Cooldown Finished: Stack count = {0}, Cooldown: {1}", CurrentStackCount.Value, Cooldown.TimeLeft);
            }
        }
        
        /// <summary>
        /// The cooldown is capped at the full duration, so (1, 90) with a 60 s duration gives 60 s.
        /// A full stack or a non-positive time sets it to 0. The stack count is clamped to
        /// 0..MaxStackCount and assigned after the cooldown, so listeners see the new cooldown.
        /// </summary>
        public void SetCooldownTime(int currentStacks, int secondsLeft)
        {
            if (currentStacks < MaxStackCount && secondsLeft > 0)
            {
                Cooldown.SetSecondsLeft(Mathf.Min(secondsLeft, cooldownDuration));
            }
            else
            {
                Cooldown.SetSecondsLeft(0f);
            }

            CurrentStackCount.Value = Mathf.Clamp(currentStacks, 0, MaxStackCount);
            
            LOGGER.LogDebug("SecondsLeft: {0} -> Stack count = {1}, Cooldown: {2}", secondsLeft, CurrentStackCount.Value, Cooldown.TimeLeft);
        }
    }
}
