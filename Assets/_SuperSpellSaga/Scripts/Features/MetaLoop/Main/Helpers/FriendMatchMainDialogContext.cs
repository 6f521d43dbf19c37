/*
 * Dialog context holding a friend tag, which the debugger's friend-match test fills.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers
{
    public class FriendMatchMainDialogContext : IDialogContext
    {
        public string FriendTag;
    }
}
