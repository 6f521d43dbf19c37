/*
 * Speeds the match up until a chosen tick. Forward checks the current tick in the match state
 * model, registers a callback for the target tick with the tick service, and then raises the
 * global time scale. The callback returns the game to normal speed and can pause the editor.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Debugging
{
	public class MatchFastForward : MonoBehaviour
	{
		public int TargetTick;
		public float TimeScale;
		public bool BreakOnReached;
		
		[ContextMenu("Forward game")]
		[ExposeToEditor("Forward game", true, false, null)]
		public void Forward ()
		{
			// If the target is at or below the current tick, Forward logs a warning and returns
			// before registering anything, so the time scale is left unchanged.
			if (GlobalContext.GetModel<IMatchStateModel>().CurrentTick >= TargetTick)
			{
				Debug.LogWarning("Already passed the tick!");
				return;
			}
			GlobalContext.GetService<MatchTickService>().ExecuteInTick(TargetTick, OnTickReached);
			Time.timeScale = TimeScale;
		}

		/// <summary>
		/// Fires when desired tick has been reached.
		/// </summary>
		private void OnTickReached()
		{
			// The scale is reset to 1 rather than to its value before Forward, so any other time
			// scale set earlier is lost.
			Time.timeScale = 1;
			if (BreakOnReached) Debug.Break();
		}
	}
}
