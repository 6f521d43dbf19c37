/*
 * Requests a player's profile on a given tab by dispatching ShowPlayerProfileSignal. It then
 * reports finished at once, without waiting for the profile to load or the dialog to close.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions
{
    public class ShowPlayerProfileMenuAction : IMenuAction
    {
        private readonly string playerTag;
        private readonly EPlayerProfileTabs tab;

        public ShowPlayerProfileMenuAction(string playerTag, EPlayerProfileTabs tab)
        {
            this.playerTag = playerTag;
            this.tab = tab;
        }

        /// <inheritdoc />
        public void Execute(Action finishedCallback)
        {
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(playerTag, tab);
            finishedCallback.Invoke();
        }
    }
}
