/*
 * Model view of player input: whether input is allowed and running, the spell chain rule set used
 * for checks, and a lookup of each player's input state.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models
{
    public interface IMatchPlayerInputModel : IModel
    {
        ObscuredBool InputAllowed { get; }

        ObscuredBool IsInputRunning { get; }

        ISpellChainRuleSet SpellChainRuleSet { get; }

        IPlayerInputState GetPlayerInputState(SuperSpellPlayer player);
    }
}
