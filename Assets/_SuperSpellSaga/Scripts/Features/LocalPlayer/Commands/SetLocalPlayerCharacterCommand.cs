using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands
{
    /// <summary>
    /// Makes the chosen hero the local player's active hero. Only a real change is sent to the
    /// backend, announced with ActiveHeroChangedSignal and saved locally; the hero storage ignores
    /// unknown and locked heroes, and so does this command.
    /// </summary>
    public class SetLocalPlayerCharacterCommand : ICommand<Hero>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SetLocalPlayerCharacterCommand));

        private readonly GameState gameState;

        public SetLocalPlayerCharacterCommand(GameState gameState)
        {
            this.gameState = gameState;
        }

        public void Execute(Hero hero)
        {
            HeroStorage heroStorage = gameState.User.HeroStorage;
            if (hero == null || heroStorage.ActiveHero == hero)
            {
                return;
            }

            heroStorage.SetActiveHero(hero);
            if (heroStorage.ActiveHero != hero)
            {
                LOGGER.LogWarning("Hero {0} can not be made active.", (string)hero.Id);
                return;
            }

            // Failures of the backend request are only logged by the request itself.
            SetSelectedHeroBackendRequest.SendRequest((string)hero.Id, false);
            GlobalContext.GetSignal<ActiveHeroChangedSignal>().Dispatch();
            GlobalContext.GetSignal<SaveLocalPlayerDataSignal>().Dispatch();
        }
    }
}
