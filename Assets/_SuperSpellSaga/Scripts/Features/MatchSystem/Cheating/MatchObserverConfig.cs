/*
 * Registers one new MatchObserverService instance with the binder each time this config entry is
 * bound.
 */
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Services;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating
{
    public class MatchObserverConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            binder.BindService<MatchObserverService>(new MatchObserverService());
        }
    }
}
