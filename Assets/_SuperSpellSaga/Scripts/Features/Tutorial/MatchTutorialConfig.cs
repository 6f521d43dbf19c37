/*
 * Config entry for the match tutorial whose Bind leaves the binder untouched, so adding this entry
 * registers no services, commands or signal bindings.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals.Match;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial
{
    public class MatchTutorialConfig : IConfigEntry
    {
        public void Bind (IBinder binder)
        {
        }
    }
}
