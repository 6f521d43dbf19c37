/*
 * Marks a player as killed once their hitpoints are zero or below, unless the match is over, the
 * player is already killed or the damage model reports them immortal. The suicide flag is taken
 * from the latest damage result. SetKilled records the current turn before PlayerKilledSignal goes
 * out.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Models;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Commands
{
    public class PlayerCheckKilledCommand : ICommand<SuperSpellPlayer>
    {
        /// <summary>
        /// Consulted for immortality and for the latest damage result on the player.
        /// </summary>
        private readonly MatchDamageModel matchDamageModel;

        public PlayerCheckKilledCommand(MatchDamageModel matchDamageModel)
        {
            this.matchDamageModel = matchDamageModel;
        }

        public void Execute(SuperSpellPlayer player)
        {
            // Once the match phase is GAME_OVER, no further kills are recorded.
            if (GlobalContext.GetModel<IMatchStateModel>().MatchPhase == EMatchPhases.GAME_OVER)
            {
                return;
            }
            // check if killed already
            if (player.IsKilled || player.Hitpoints > 0)
            {
                return;
            }

            // invalidate kill if immortal
            if (matchDamageModel.IsPlayerImmortal(player))
            {
                // killed not possible due to immortality
                return;
            }

            // calculate if killed by itself
            ObscuredBool suicide = true;
            // Suicide stays true when no damage result exists, so a drop to zero with no recorded
            // damage counts as self-inflicted.
            var latestDamageResult = matchDamageModel.GetLatestDamageResult(player, true);
            if (latestDamageResult != null)
            {
                // Damage last dealt by the opponent, for example, gives suicide false.
                suicide = latestDamageResult.DamageDealer == player;
            }

            player.SetKilled(GlobalContext.GetModel<IMatchStateModel>().CurrentTurn, suicide);

            // Dispatched after SetKilled, so listeners already see IsKilled set.
            GlobalContext.GetSignal<PlayerKilledSignal>().Dispatch(player);
        }
    }
}
