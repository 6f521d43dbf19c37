/*
 * Inspector test harness for WinCountRewardWidget. It registers itself as the widget's controller
 * and exposes context-menu commands that push the public fields into the widget. The state is
 * derived as Cooldown while RemainingCooldown is positive, otherwise Collectable once
 * CurrentPoints reaches RequiredPoints, otherwise Charging.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward
{
	public class WinCountRewardDebugger : MonoBehaviour, WinCountRewardWidget.IController
	{
		public WinCountRewardWidget widget;

		public int RequiredPoints = 5;

		public int CurrentPoints = 1;

		public int RemainingCooldown;

		public EWinCountRewardStates State;

		[ContextMenu("Force state")]
		public void ForceState()
		{
			widget.SetState(State, true);
		}

        /// <summary>
        /// Increments first, so the widget receives the new total and switches to Collectable once
        /// it reaches the widget's required count.
        /// </summary>
        [ContextMenu("Gain point")]
        public void GainAPoint()
        {
            CurrentPoints++;
            widget.GainPoint(CurrentPoints);
        }

		/// <summary>
		/// Falls back to a widget on the same GameObject, then registers as controller so
		/// collect-button clicks are routed here.
		/// </summary>
		private void Awake()
		{
			if (widget == null)
			{
				widget = GetComponent<WinCountRewardWidget>();
			}
			widget.SetController(this);
		}

		[ContextMenu("Update it")]
		public void DebugIt()
		{
			widget.SetRequiredPointCount(RequiredPoints);
            widget.SetCurrentPoints(CurrentPoints);
			widget.SetCooldown(RemainingCooldown);
			// Example: cooldown 0, points 5 of 5 gives Collectable; 1 of 5 gives Charging;
			// cooldown 10 gives Cooldown regardless of points.
			EWinCountRewardStates state = ((RemainingCooldown <= 0) ? ((CurrentPoints >= RequiredPoints) ? EWinCountRewardStates.Collectable : EWinCountRewardStates.Charging) : EWinCountRewardStates.Cooldown);
			widget.SetState(state, instant: false);
		}

		[ContextMenu("Update it instant")]
		public void DebugItInstant()
		{
			widget.SetRequiredPointCount(RequiredPoints);
			widget.SetCurrentPoints(CurrentPoints);
			widget.SetCooldown(RemainingCooldown);
			EWinCountRewardStates state = ((RemainingCooldown <= 0) ? ((CurrentPoints >= RequiredPoints) ? EWinCountRewardStates.Collectable : EWinCountRewardStates.Charging) : EWinCountRewardStates.Cooldown);
			widget.SetState(state, instant: true);
		}
		
		public bool IsWinCountRewardCollectable()
		{
			return ((RemainingCooldown <= 0) ? ((CurrentPoints >= RequiredPoints) ? EWinCountRewardStates.Collectable : EWinCountRewardStates.Charging) : EWinCountRewardStates.Cooldown) == EWinCountRewardStates.Collectable;
		}

		public void OnCollectReward()
		{
			Debug.Log("Collect reward!");
			widget.CollectReward();
			widget.SetState(EWinCountRewardStates.Cooldown, instant: false);
		}
	}
}
