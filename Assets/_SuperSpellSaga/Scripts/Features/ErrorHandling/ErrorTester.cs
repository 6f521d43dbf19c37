/*
 * Editor helper that raises chosen error codes through ErrorService to preview their popups. Each
 * ExposeToEditor method passes one code to Test, and the serialized Mode decides which ShowError
 * overload is called: with a new Exception built from ExceptionMessage, with the Reload flag, or
 * with two buttons that log to the console.
 */
using System;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.ErrorHandling
{
    public class ErrorTester : MonoBehaviour
    {
        /// <summary>
        /// Exception mode always gets a Reload button, Error mode follows the Reload field, and
        /// CustomButton shows Ok and Cancel.
        /// </summary>
        private enum Modes
        {
            Exception,
            Error,
            CustomButton
        }
        
        [SerializeField]
        private Modes Mode;

        /// <summary>
        /// Read only in Error mode.
        /// </summary>
        public bool Reload;

        /// <summary>
        /// Used only in Exception mode, as the message of the created exception.
        /// </summary>
        public string ExceptionMessage;
        
        [ExposeToEditor("Default")]
        private void TestDefault()
        {
            Test(ErrorCodes.Default);
        }
        
        [ExposeToEditor("NoConnection")]
        private void TestNC()
        {
            Test(ErrorCodes.NoConnection);
        }
        
        [ExposeToEditor("BackendTimeout")]
        private void BackendTimeout()
        {
            Test(ErrorCodes.BackendTimeout);
        }
        
        [ExposeToEditor("OutOfSync")]
        private void OutOfSync()
        {
            Test(ErrorCodes.OutOfSync);
        }
        
        [ExposeToEditor("MultipleDevices")]
        private void MultipleDevices()
        {
            Test(ErrorCodes.MultipleDevices);
        }
        
        [ExposeToEditor("NoMatchServerConnection")]
        private void NoMatchServerConnection()
        {
            Test(ErrorCodes.NoMatchServerConnection);
        }
        
        [ExposeToEditor("UpdateRequired")]
        private void UpdateRequired()
        {
            Test(ErrorCodes.UpdateRequired);
        }
        
        [ExposeToEditor("ServerNotReachable")]
        private void ServerNotReachable()
        {
            Test(ErrorCodes.ServerNotReachable);
        }
        
        [ExposeToEditor("InvalidIpAdress")]
        private void InvalidIpAdress()
        {
            Test(ErrorCodes.InvalidIpAdress);
        }

        void Test(GameErrorCode errorCode)
        {
            switch (Mode)
            {
                case Modes.Exception:
                    // Resolves to the (code, Exception, bool, bool) overload, so the defaults
                    // apply: a warning log and a Reload button.
                    GlobalContext.GetService<ErrorService>().ShowError(errorCode, new Exception(ExceptionMessage));
                    break;
                case Modes.Error:
                    // A bool second argument selects the (code, bool) overload.
                    GlobalContext.GetService<ErrorService>().ShowError(errorCode, Reload);
                    break;
                case Modes.CustomButton:
                    // The two buttons bind to the params overload; their callbacks only write to
                    // the Unity console.
                    var button = new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, () => Debug.Log("Done!"));
                    var cancel = new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Cancel, () => Debug.Log("Cancel!"));
                    GlobalContext.GetService<ErrorService>().ShowError(errorCode, button, cancel);
                    break;
            }
        }
    }
}
