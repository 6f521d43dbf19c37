/*
 * Sends the "resetSpellRequest" cheat without parameters. After success and after the returned
 * user is applied, it calls ClanUpdateService.UpdatePlayerClan(false); the base hook it calls
 * first does nothing.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class ResetSpellRequestCheat : BackendCheat
    {
        public override string Name { get => "Reset Spell Request"; }

        public override void Execute()
        {
            SendCheatRequest("resetSpellRequest");
        }

        protected override void OnRequestFinished()
        {
            base.OnRequestFinished();

            GlobalContext.GetService<ClanUpdateService>().UpdatePlayerClan(false);
        }
    }
}
