/*
 * Model view of match actions, split into pending and scheduled collections, with per-player
 * queries for scheduled actions and the current action chain id.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models
{
    public interface IMatchActionModel : IModel
    {
        IEnumerable<IAction> PendingActions { get; }

        IEnumerable<IAction> ScheduledActions { get; }

        ObscuredBool HasPendingActions { get; }

        ObscuredBool HasScheduledActions(SuperSpellPlayer player);

        ObscuredInt GetCurrentActionChainId(SuperSpellPlayer player);
    }
}
