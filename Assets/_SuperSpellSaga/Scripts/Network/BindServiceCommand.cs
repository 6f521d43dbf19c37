/*
 * Binds a service instance in a named context under its interface type TServiceType, so lookups by
 * that interface return this instance.
 */
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Network
{
    public class BindServiceCommand<TServiceType, TService> : ICommand<TService, string> where TService : TServiceType where TServiceType : IService
    {
        public void Execute(TService service, string contextName)
        {
            GlobalContext.GetContextBinder(contextName).BindService<TServiceType>(service);
        }
    }
}
