/*
 * Sets how many cards each wave brings in by dispatching the stored amount once for every player
 * the player model returns, then completes without waiting. With two players and entryAmount 3,
 * two SetCardsPerWaveSignal dispatches go out, each carrying 3 for its player. An empty player
 * list dispatches nothing.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class SetWaveEntryAmountTutorialStep : ITutorialStep
    {
        private readonly ObscuredInt entryAmount;

        public SetWaveEntryAmountTutorialStep(ObscuredInt entryAmount)
        {
            this.entryAmount = entryAmount;
        }
        
        public IEnumerator Execute(ITutorialController controller)
        {
            foreach (SuperSpellPlayer player in GlobalContext.GetModel<IPlayerModel>().GetPlayers())
            {
                GlobalContext.GetSignal<SetCardsPerWaveSignal>().Dispatch(player, entryAmount);
            }
            yield break;
        }
    }
}
