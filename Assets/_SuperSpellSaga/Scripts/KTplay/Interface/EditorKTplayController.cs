/*
 * Implements IKTplayController inside the Unity editor without any KTplay SDK call. Local flags
 * track availability, dialog and sound state, and inspector buttons marked ExposeToEditor flip
 * those flags and raise the same events as KTplayController. Show opens a pop-up through
 * OpenDialogSignal, and both Hide and the dialog's Ok button end in CloseDialog. Login,
 * notification and name calls only log, SetLanguage returns the serialized languageUpdateValid
 * flag, and IsLoggedIn always returns true.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System;
using static Assets._SuperSpellSaga.Scripts.KTplay.Interface.IKTplayController;
using Packages.Syrarel.Runtime.Attributes;
using Galbezo.Scripts.Logger;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using UnityUtilities.Extensions;
using GameUtilities.Communication.Services.impl;

namespace Assets._SuperSpellSaga.Scripts.KTplay.Interface
{
	public class EditorKTplayController : MonoBehaviour, IKTplayController
    {
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(EditorKTplayController));

        /// <summary>
        /// SetLanguage returns this unchanged, so the inspector decides whether a language update
        /// counts as successful.
        /// </summary>
        [SerializeField] private bool languageUpdateValid;

		private bool isSoundRunning;
		private bool isDialogOpen;
		/// <summary>
		/// Starts true, so IsEnabled reports enabled until the Disable button is pressed.
		/// </summary>
		private bool isAvailable = true;
		private bool areNotificationsEnabled;

		public event Action<bool> OnLoginStatusChanged;
		public event Action<bool> OnAvailabilityChanged;
		public event Action OnViewAppeared;
		public event Action OnViewDisappeared;
		public event Action OnStartSound;
		public event Action OnStopSound;
		public event Action<bool> OnActivityStatusChanged;

        public void Login(string userId)
        {			
			LOGGER.LogInfo("Editor KTplay initialize for {0}", userId);						
		}

        #region Editor buttons
        [ExposeToEditor("Enable")]
		private void EnableKTPlay()
        {
			// Raises OnAvailabilityChanged only on a real change, so pressing Enable while already
			// available does nothing. Disable below works the same way.
			if(!isAvailable)
            {
				isAvailable = true;
				OnAvailabilityChanged.TryInvoke(true);
			}
        }

		[ExposeToEditor("Disable")]
		private void DisableKTPlay()
		{
			if (isAvailable)
			{
				isAvailable = false;
				OnAvailabilityChanged.TryInvoke(false);
			}
		}
		
		/// <summary>
		/// No flag is stored here, so pressing this button twice raises true twice.
		/// </summary>
		[ExposeToEditor("Show new activity")]
		private void ShowNewActivity()
        {
			LOGGER.LogInfo("Show new activity");
			OnActivityStatusChanged.TryInvoke(true);
        }
		
		[ExposeToEditor("Remove activity")]
		private void RemoveActivity()
        {
			LOGGER.LogInfo("Remove activity");
			OnActivityStatusChanged.TryInvoke(false);
		}

		[ExposeToEditor("Start sound", group: "Sound")]
		private void StartSound()
        {
			// The flag keeps start and stop strictly alternating, so listeners never see two
			// starts or two stops in a row.
			if(isSoundRunning)
            {
				LOGGER.LogWarning("Already playing sound.");
				return;
            }
			isSoundRunning = true;
			LOGGER.LogInfo("Starting KTplay sound.");
			OnStartSound.TryInvoke();
		}
		
		[ExposeToEditor("Stop sound", group: "Sound")]
		private void StopSound()
		{
			if(!isSoundRunning)
            {
				LOGGER.LogWarning("No sound playing.");
				return;
            }
			isSoundRunning = false;
			LOGGER.LogInfo("Stopping KTplay sound.");
			OnStopSound.TryInvoke();
		}

		[ExposeToEditor("Open KT Dummy")]
		public void Show()
        {
            // A second Show while the dialog is open only warns, so OnViewAppeared is raised once
            // per opening.
            if (isDialogOpen)
            {
				LOGGER.LogWarning("Already open.");
				return;
            }

			isDialogOpen = true;
			LOGGER.LogInfo("Opened KT dummy.");
			var contex = new PopUpDialogContext();
			contex.HeaderText = new FixedLocalizedText("KT Play Dummy");
			contex.MessageText = new FixedLocalizedText("THis is the KT play dummy dialog");
			// The Ok button calls CloseDialog directly. That resets the flag and raises
			// OnViewDisappeared without sending CloseDialogSignal.
			contex.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, CloseDialog));
			GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(contex);
			OnViewAppeared.TryInvoke();
		}

		[ExposeToEditor("Hide KT Dummy")]
		public void Hide()
        {
            if (isDialogOpen)
            {
				// Closes the pop-up through CloseDialogSignal, then runs the same bookkeeping as
				// the Ok button. Nothing happens when no dialog is open.
				GlobalContext.GetSignal<CloseDialogSignal>().Dispatch<PopupDialog>();
				CloseDialog();
            }
        }

        private void CloseDialog()
        {
			LOGGER.LogInfo("Dialog closed.");
			isDialogOpen = false;
			OnViewDisappeared.TryInvoke();
		}

		#endregion

        public bool IsEnabled()
        {
            return isAvailable;
        }

        public bool IsShowing()
        {
			return isDialogOpen;
        }

		public bool SetLanguage(string preferredLanguage, string alternateLanguage)
        {
			LOGGER.LogInfo("KTplay not available in editor. Faking set with return value = {0}", languageUpdateValid);			
			return languageUpdateValid;
        }

		/// <summary>
		/// Only logs; no state is stored and no event is raised.
		/// </summary>
		public void SetNotificationEnabled(bool enabled)
        {
			LOGGER.LogInfo("KT play notifications changed. Enabled = {0}", enabled);
		}

		public void SetPlayerName(string playerName)
        {
			LOGGER.LogInfo("KT play user name changed. Enabled = {0}", playerName);
		}

		/// <summary>
		/// Because this is always true, KTplayService.IsReadyToUse depends only on the Enable and
		/// Disable buttons.
		/// </summary>
		public bool IsLoggedIn()
        {
			return true;
        }
	}
}
