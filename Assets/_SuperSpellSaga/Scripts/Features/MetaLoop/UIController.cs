/*
 * MonoBehaviour that exposes a dialog controller and gives subclasses hooks to add signal
 * listeners in Awake and remove them in OnDestroy.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using GameUtilities.Controller.interfaces;
using GameUtilities.Core.Signals.Service;
using GameUtilities.Core.SimpleInjector;
using GameUtilities.Core.States;
using GameUtilities.Core.Utilities;
using GameUtilities.Exceptions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class UIController : MonoBehaviour
    {
        [SerializeField] private DialogController dialogController;

        public DialogController DialogController => dialogController;

        /// <summary>
        /// Awake is private, so subclasses take part in setup only by overriding
        /// AddSignalListeners.
        /// </summary>
        private void Awake()
        {
            AddSignalListeners();
        }

        protected void OnDestroy()
        {
            RemoveSignalListeners();
        }

        /// <summary>
        /// Empty here; overrides should subscribe and pair each subscription with a removal in
        /// RemoveSignalListeners.
        /// </summary>
        protected virtual void AddSignalListeners()
        {
        }

        protected virtual void RemoveSignalListeners()
        {
        }
    }
}
