/*
 * Sets whether an anchor is interactable on an interaction controller and finishes on the first
 * update. StartStep applies the value, and UpdateStep always returns Finished. Skip applies the
 * same value again and returns true, so the end result is the same whether the step ran or was
 * skipped. The anchor object is passed to the controller unchanged along with the flag.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps
{
    public class SetInteractionMapRewardStep : ISequenceStep
    {
        private readonly IInteractionController controller;
        private readonly object anchor;
        private readonly bool isInteractable;

        public SetInteractionMapRewardStep(IInteractionController controller, object anchor, bool isInteractable)
        {
            this.controller = controller;
            this.anchor = anchor;
            this.isInteractable = isInteractable;
        }

        public void StartStep()
        {
            controller.SetInteractable(anchor, isInteractable);
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            return EStepStates.Finished;
        }

        public bool Skip()
        {
            controller.SetInteractable(anchor, isInteractable);
            return true;
        }
    }
}
