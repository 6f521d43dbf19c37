/*
 * Base class for the profile dialog's tabs. It stores the owning dialog and declares empty hooks
 * for data, UI refresh, and saving and restoring state, which subclasses override as they need.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
    public class ProfileTabPanel : LocalizedTabPanel
    {
        protected PlayerProfileDialog dialog;

        public virtual void SetDialog(PlayerProfileDialog dialog)
        {
            this.dialog = dialog;
        }
        
        /// <summary>
        /// Returning null means there is no state to save. ReplayTabPanel overrides this together
        /// with RecoverState.
        /// </summary>
        public virtual object SerializeState()
        {
            return null;
        }
        
        public virtual void RecoverState(object serializedState)
        {
            
        }

        public virtual void SetData(PublicPlayerProfile profile)
        {
            
        }

        public virtual void UpdateUI()
        {
            
        }
    }
}
