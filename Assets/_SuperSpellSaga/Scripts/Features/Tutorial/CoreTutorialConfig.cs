/*
 * Registers the tutorial's core pieces with the binder: one TutorialService instance as a service,
 * and a SetTutorialProgressCommand that runs whenever the global SetTutorialProgressSignal is
 * dispatched.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals.Menu;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial
{
    public class CoreTutorialConfig : IConfigEntry
    {
        public void Bind (IBinder binder)
        {
            binder.BindService<TutorialService>(new TutorialService());

            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<SetTutorialProgressSignal>(), new SetTutorialProgressCommand());
        }
    }
}
