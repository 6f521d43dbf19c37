/*
 * Sends a backend cheat whose first parameter is the id of the user's active hero at the moment it
 * runs, followed by the extra values given at construction. The parameter array is built once and
 * reused, so each Execute overwrites its first slot and then hands the whole array to
 * BackendCheat.SendCheatRequest.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class ActiveHeroCheat : BackendCheat
    {
        private readonly string name;
        
        private readonly string cheatCode;
        private readonly object[] parameters;
        
        public ActiveHeroCheat(string name, string cheatCode, params object[] additionalParameters)
        {
            this.name = name;
            this.cheatCode = cheatCode;

            // Slot 0 stays null until Execute fills it. For the extra values (5, "a") the array
            // starts as [null, 5, "a"].
            this.parameters = new object[additionalParameters.Length + 1];
            for (int i = 0; i < additionalParameters.Length; i++)
            {
                this.parameters[i+1] = additionalParameters[i];
            }
        }

        public override string Name { get => this.name; }
        public override void Execute()
        {
            ObscuredString activeHeroId = GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero.Id;

            parameters[0] = activeHeroId;
            
            // The object[] is passed as the params array itself, not wrapped in another one, so
            // the request gets [heroId, 5, "a"].
            SendCheatRequest(cheatCode, parameters);
        }
    }
}
