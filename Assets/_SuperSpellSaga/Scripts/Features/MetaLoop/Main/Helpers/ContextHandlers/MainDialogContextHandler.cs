/*
 * Applies a MainDialogContext to the main dialog given at construction. Each tab panel whose type
 * has an entry in the context's serialized tab states gets that state back. The context's active
 * tab is then shown.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers.ContextHandlers
{
    public class MainDialogContextHandler : DialogContextHandler<MainDialogContext>
    {
        private readonly MainDialog mainDialog;
        
        public MainDialogContextHandler(MainDialog mainDialog)
        {
            this.mainDialog = mainDialog;
        }
        
        protected override void HandleContext(MainDialogContext context)
        {
            
            // restore state of the main dialog tab panels
            foreach (var tabPanel in this.mainDialog.Tabs.GetTabs())
            {
                if (context.SerializedTabStates.TryGetValue(tabPanel.TabType, out var serializedState))
                {
                    tabPanel.RecoverState(serializedState);
                }
            }

            // Runs after recovery, so the tab is shown with its restored state.
            this.mainDialog.ShowTab(context.ActiveTab, false);
        }
    }
}
