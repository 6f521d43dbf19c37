/*
 * Decides a match's winner and loser, or a draw, from the players' killed and suicide flags, then
 * packs the result together with the game mode into a MatchResultVO.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.MatchResult
{
    public class DefaultMatchResultCreator : IMatchResultCreator
    {
        public MatchResultVO CreateMatchResult(IGameMode gameMode)
        {
            List<SuperSpellPlayer> players = GlobalContext.GetModel<IPlayerModel>().GetPlayers();

            SuperSpellPlayer firstPlayer = null;
            SuperSpellPlayer secondPlayer = null;
            ObscuredInt killedPlayerCount = 0;
            ObscuredBool isDraw;

            foreach (SuperSpellPlayer player in players)
            {
                if (player.IsKilled)
                {
                    killedPlayerCount++;
                }

                // Players who did not commit suicide compete for first place, and a living one
                // replaces a killed one, which then moves to second. Players who committed suicide
                // are placed second.
                if (!player.HasComittedSuicide)
                {
                    if (firstPlayer == null || (firstPlayer.IsKilled && !player.IsKilled))
                    {
                        if (firstPlayer != null)
                            secondPlayer = firstPlayer;

                        firstPlayer = player;
                    }
                    else
                    {
                        secondPlayer = player;
                    }
                }
                else
                {
                    secondPlayer = player;
                }
            }

            // It is a draw when no player avoided suicide, when nobody was killed, or when first
            // is killed and its suicide flag matches second's. Example: if both players are killed
            // and neither by suicide, the result is a draw; if A is killed and B committed
            // suicide, A is the winner.
            isDraw = firstPlayer == null || killedPlayerCount == 0 || (firstPlayer.IsKilled && firstPlayer.HasComittedSuicide == secondPlayer.HasComittedSuicide);

            if (isDraw)
            { 
                secondPlayer = null;
                firstPlayer = null;
            }

            return new MatchResultVO(firstPlayer, secondPlayer, (bool)isDraw, gameMode);
        }
    }
}
