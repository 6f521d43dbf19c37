using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace _SuperSpellSaga.Scripts.Features.MetaLoop.Social.Dialogs
{
    /// <summary>
    /// The friend list. Its controller fills the list and refreshes it when the dialog becomes
    /// visible again; the add button opens the dialog for adding a friend by tag.
    /// </summary>
    public class FriendsDialog : ADialog
    {
        [SerializeField] private FriendListWidgetController friendList;

        [SerializeField] private Button addFriendButton;

        protected override void InitializeView()
        {
            base.InitializeView();
            friendList.Initialize();
            addFriendButton.onClick.AddListener(OnAddFriend);
        }

        protected override void DestroyView()
        {
            base.DestroyView();
            addFriendButton.onClick.RemoveListener(OnAddFriend);
        }

        private void OnAddFriend()
        {
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<AddFriendDialog>();
        }
    }
}
