/*
 * Adds the start and scheduling queries a main-menu tutorial answers. Subclasses must decide when
 * it is ready to start. By default it cannot be skipped, can be started again and counts as
 * priority.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    public abstract class AMainMenuTutorialSequenceDefinition : ATutorialSequenceDefinition
    {
        public abstract bool IsReadyToStart();

        public virtual bool CanBeSkipped()
        {
            return false;
        }

        public virtual bool CanBeStartetAgain()
        {
            return true;
        }

        public virtual bool IsPriority()
        {
            return true;
        }
    }
}
