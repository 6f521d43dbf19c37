/*
 * Editor test component. Each context-menu action builds one kind of main dialog context from the
 * inspector fields and hands it to the assigned MainDialog through SetContext. The default test
 * uses Tab, the shop test uses Currency and CurrencyAmount, the friend-match test uses FriendTag,
 * and the replay test sends an empty ReplayMainDialogContext.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers
{
    public class MainDialogContextDebugger : MonoBehaviour
    {
        public EMainDialogTabs Tab;
        
        public CurrencyDefinition Currency;
        public int CurrencyAmount;
        public string FriendTag;
        public MainDialog Dialog;

        [ContextMenu("Test Default")]
        public void TestDefault()
        {
            var context = new MainDialogContext();
            context.ActiveTab = Tab;
            Dialog.SetContext(context);
        }

        [ContextMenu("Test shop")]
        public void TestShop()
        {
            var context = new ShowShopMainDialogContext();
            context.CurrencyToShow = Currency;
            context.RequiredAmount = CurrencyAmount;
            Dialog.SetContext(context);
        }
        
        [ContextMenu("Test Replay")]
        public void TestReplay()
        {
            // Friend, profile, match id and tab are all left at their defaults.
            var context = new ReplayMainDialogContext();
            Dialog.SetContext(context);
        }
        
        [ContextMenu("Test friend match")]
        public void TestFriendMatch()
        {
            var context = new FriendMatchMainDialogContext();
            context.FriendTag = FriendTag;
            Dialog.SetContext(context);
        }
    }
}
