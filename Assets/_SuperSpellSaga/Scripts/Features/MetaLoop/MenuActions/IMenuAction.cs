/*
 * A menu action that runs and reports completion through a callback.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions
{
    public interface IMenuAction
    {
        void Execute(Action finishedCallback);
    }
}
