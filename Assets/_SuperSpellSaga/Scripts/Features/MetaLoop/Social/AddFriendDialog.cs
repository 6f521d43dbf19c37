/*
 * Dialog for adding a friend by tag: on open it shows the local player's own tag, or a fallback
 * message when the user has no friend object, and the add action dispatches AddFriendSignal with
 * the tag typed into the input field.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public class AddFriendDialog : ADialog
    {
        [SerializeField] private TMP_InputField friendTagInput;
        [SerializeField] private LocalizedTextComponent playerTagText;

        protected override void OnOpen()
        {
            if (GlobalContext.GetModel<IGameState>().User.FriendObject != null)
            {
                // The tag is prefixed with '#' and shown as fixed text rather than looked up as a
                // localization key.
                playerTagText.SetText(new FixedLocalizedText("Your Tag: #" + GlobalContext.GetModel<IGameState>().User.FriendObject.Tag));
            }
            else
            {
                playerTagText.SetText(new FixedLocalizedText("No public profile received"));
            }
        }

        public void UserActionAddFriend()
        {
            string friendTag = friendTagInput.text;
            // Sends the input text as typed, with the literal "undefined" as the second argument.
            GlobalContext.GetSignal<AddFriendSignal>().Dispatch(friendTag, "undefined");
        }
    }
}
