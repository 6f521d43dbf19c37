/*
 * Keeps Crashlytics crash reports tagged with the current game context as key/value pairs. On
 * Start it creates the live implementation and writes the environment, language and game state. It
 * also registers listeners that set the user identifier when a user loads and that refresh
 * profile, language, game state and debug keys on their signals. Every key write goes through the
 * private Impl, and the static SetKeyValue reaches it through the singleton instance.
 */
#region

using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Debugging.Signals;
using Packages.Syrarel.Runtime.Attributes;
using GameUtilities.Communication.Models.api;
using UnityEngine;
using UnityEngine.Profiling;
using UnityUtilities.Common;
using GameUtilities.Communication.Registries;
using Registries = GameUtilities.Communication.Registries;
using GameUtilities.Communication.Services.api;
using Fabric.Crashlytics;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Features.Common
{
	public class CrashlyticsController : MonoBehaviourSingleton<CrashlyticsController>
	{
		#region Static API

		/// <summary>
		/// Relies on Start having run on the singleton, because impl is created there.
		/// </summary>
		public static void SetKeyValue(string key, string value)
		{
			Instance.impl.SetKeyValue(key, value);
		}

		#endregion
		private Impl impl;

		/// <summary>
		/// Static and never popped, so each memory report adds one more entry; 20 is only the
		/// initial capacity, not a cap.
		/// </summary>
		private static Stack<int> memoryFlow = new Stack<int>(20);

		private Impl CreateImpl() 
		{
		    return new LiveImpl();
		}

		private void Start()
		{
			// impl has to exist before any key is written, because UpdateLanguage and
			// UpdateGameState below write through it straight away.
			impl = CreateImpl();

			impl.SetKeyValue("Env", GetEnvironment());

			UpdateLanguage();
			Registries.impl.GlobalContext.GetSignal<UserLoadedSignal>().AddListener(
			    profile =>
			    {
			        Crashlytics.SetUserIdentifier(profile.PlayerId.ToString());
			    });

			Registries.impl.GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(UpdateProfile);
			Registries.impl.GlobalContext.GetSignal<LanguageChangedSignal>().AddListener(UpdateLanguage);

			UpdateGameState();
			Registries.impl.GlobalContext.GetSignal<GameStateUpdatedSignal>().AddListener(UpdateGameState);
			Registries.impl.GlobalContext.GetSignal<ReportDebugDataSignal>().AddListener(UpdateDebugData);
		}

		private string GetEnvironment()
		{
			return "Live";
		}

		[ExposeToEditor("Update GameState")]
		private void UpdateGameState()
		{
			impl.SetKeyValue("State",
				Registries.impl.GlobalContext.GetModel<IGameState>().State.ToString());
			impl.SetKeyValue("Reloads", Registries.impl.GlobalContext.GetModel<Assets._SuperSpellSaga.Scripts.Features.GameLoading.Models.IGameLoadModel>().GameReloadCounter.ToString());
		}

		[ExposeToEditor("Update Language")]
		private void UpdateLanguage()
		{
		    impl.SetKeyValue("Lang",
		        Registries.impl.GlobalContext.GetService<LocalizationService>().GetCurrentLanguage().SmartLocaCode);
		}

		private void UpdateProfile(Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs.User profile)
		{
		    impl.SetKeyValue("UserTag", profile.PlayerTag);
		    impl.SetKeyValue("UserName", profile.PlayerName);
		    impl.SetKeyValue("Area", profile.AreaDefinitionId.Value.ToString());
		    impl.SetKeyValue("Stage", profile.StageDefinitionId.Value.ToString());
		    impl.SetKeyValue("Tut", profile.TutorialProgress.Value.ToString());
		    impl.SetKeyValue("Hero", profile.HeroStorage.ActiveHero.Definition.Id.ToString());
		    impl.SetKeyValue("LogLevel", profile.LogLevel.ToString("G"));
		    // Account is optional; when it is null, AccountLevel keeps whatever value was last
		    // sent.
		    if (profile.Account != null)
		    {
		        impl.SetKeyValue("AccountLevel", profile.Account.AccountLevel.ToString());
		    }
		}

		private void UpdateDebugData(Assets._SuperSpellSaga.Scripts.Debugging.Signals.DebugData type)
		{
			// All satisfies both this check and the memory check below, so one All report updates
			// both keys.
			if (type == Assets._SuperSpellSaga.Scripts.Debugging.Signals.DebugData.RunningTime ||
			    type == Assets._SuperSpellSaga.Scripts.Debugging.Signals.DebugData.All)
			{
				// Real time is converted to minutes and formatted with "## 'min'", e.g. 720 s
				// gives 12 and "12 min".
				SetKeyValue("TimeSinceStart", (Time.realtimeSinceStartup / 60f).ToString("## 'min'"));
			}

			if (type == Assets._SuperSpellSaga.Scripts.Debugging.Signals.DebugData.MemoryFlow || type == Assets._SuperSpellSaga.Scripts.Debugging.Signals.DebugData.All)
			{
				// Converts used heap from bytes to megabytes and rounds up, e.g. 157,286,400 bytes
				// becomes 150.
				int mem = Mathf.CeilToInt(Profiler.usedHeapSizeLong / 1024f / 1024f);
				memoryFlow.Push(mem);
				// Stack.ToArray returns the newest value first, so pushing 120 and then 150
				// produces "150,120," with a trailing comma.
				int[] values = memoryFlow.ToArray();
				string v = string.Empty;
				foreach (int value in values)
				{
					v += value + ",";
				}

				SetKeyValue("MainDialog_Memory", v);
			}
		}

		/// <summary>
		/// Separates key writing from the backend; Log has an empty default body that LiveImpl does
		/// not override.
		/// </summary>
		private abstract class Impl
		{
			public abstract void SetKeyValue(string key, string value);

			public virtual void Log()
			{}
		}

		private class LiveImpl : Impl
		{
			public override void SetKeyValue(string key, string value)
			{
				Crashlytics.SetKeyValue(key, value);
			}
		}
	}
}
