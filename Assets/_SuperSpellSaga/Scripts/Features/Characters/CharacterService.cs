/*
 * Answers hero-progression queries from global state: it totals spell upgrade counts over every
 * hero in the user's hero storage, and looks up a character's area index in the game database by
 * its numeric Id.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters
{
    public class CharacterService : IService
    {
        public void GetTotalSpellUpgradeCount(int availableSoftCurrency, out int upgradeCount, out int purchaseableCount)
        {
            // Both counts start at zero and each hero's spell tree adds to them through ref, so an
            // empty storage returns zero for both.
            upgradeCount = 0;
            purchaseableCount = 0;
            var heroes = GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes();
            foreach (var hero in heroes)
            {
                hero.SpellTree.AddUpgradeCount(availableSoftCurrency, ref upgradeCount, ref purchaseableCount);
            }
        }

        public int GetAvailableAreaIndex(CharacterDefinition character)
        {
            var database = GlobalContext.GetModel<GameDatabaseModel>().Database;
            return database.GetCharacterAreaIndex((int) character.Id);
        }
    }
}
