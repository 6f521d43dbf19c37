/*
 * Gives a player still named "You" a real name. It tries the native game services user name first
 * and otherwise uses a random arena bot fallback name. Either name is sent through
 * SetPlayerNameSignal with validate set to false.
 */
using Assets._SuperSpellSaga.Scripts.GameData.Bots;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Native;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands
{
    public class UpdateDefaultPlayerNameCommand : ICommand
    {
        public void Execute()
        {
            var currentPlayerName = GlobalContext.GetModel<IGameState>().User.PlayerName;
            // Any other name, including one the player chose, makes the command do nothing.
            if (currentPlayerName != "You")
                return;

            SetNameWithGameServices();
        }

        private void SetNameWithGameServices()
        {
            GlobalContext.GetService<IGameServices>().LoginToGameServices()
                .Then(() =>
                {
                    string nativeName = GlobalContext.GetService<IGameServices>().UserName;
                    GlobalContext.GetSignal<SetPlayerNameSignal>().Dispatch(nativeName, false);
                }).Catch(exception =>
                {
                    SetNameFallback();
                });
        }

        private void SetNameFallback()
        {
            BotDatabase botDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database.BotDatabase;

            int fallbackCount = botDatabase.ArenaBotFallbackNames.Count;
            // Random.Range with int arguments excludes the upper bound, so with 5 fallback names
            // the index runs from 0 to 4.
            var defaultPlayerName = (string)botDatabase
                .ArenaBotFallbackNames[Random.Range(0, fallbackCount)];

            GlobalContext.GetSignal<SetPlayerNameSignal>().Dispatch(defaultPlayerName, false);
        }
    }
}
