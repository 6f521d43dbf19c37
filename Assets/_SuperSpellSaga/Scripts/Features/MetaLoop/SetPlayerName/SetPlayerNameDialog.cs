using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SetPlayerName
{
    /// <summary>
    /// Dialog for entering a player name; it always shows the name held in the game state, not what
    /// was typed.
    /// </summary>
    public class SetPlayerNameDialog : ADialog
    {
        [SerializeField]
        private TMP_InputField playerNameInput;

        protected override void InitializeView()
        {
            base.InitializeView();
            // Caps typing at the same maximum the validator enforces, so the field cannot hold a
            // name longer than 30 characters.
            playerNameInput.characterLimit = PlayerNameHelper.MaxPlayerNameLength;
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            // The listener is added on open and removed on close; both must stay paired or a
            // closed dialog would keep reacting to name changes.
            GlobalContext.GetSignal<PlayerNameUpdatedSignal>().AddListener(OnPlayerNameUpdated);

            // Note: Calculations for the positions of our UI elements sometimes happen during draw, so the placeholder text
            //       on the name input box might be off. By having a delay on the name update, it fixes positional calculations.
            StartCoroutine(DelayNameUpdate());
        }

        private IEnumerator DelayNameUpdate()
        {
            yield return new WaitForEndOfFrame();
            UpdatePlayerName();
        }

        protected override void OnClose()
        {
            base.OnClose();
            GlobalContext.GetSignal<PlayerNameUpdatedSignal>().RemoveListener(OnPlayerNameUpdated);
        }

        /// <summary>
        /// The typed text goes out unchecked here; whatever handles SetPlayerNameSignal decides
        /// whether it is accepted.
        /// </summary>
        public void UserActionApplyName()
        {
            var desiredName = playerNameInput.text;
            GlobalContext.GetSignal<SetPlayerNameSignal>().Dispatch(desiredName, true);
        }

        /// <summary>
        /// Overwrites the input with the stored name after any update, which also discards unsent
        /// edits.
        /// </summary>
        private void OnPlayerNameUpdated(string oldName, string newName)
        {
            UpdatePlayerName();
        }

        private void UpdatePlayerName()
        {
            playerNameInput.text = GlobalContext.GetModel<IGameState>().PlayerName;
        }
    }
}
