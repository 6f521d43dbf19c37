/*
 * Scene config component that binds a MatchArenaService built around the inspector-assigned
 * ArenaProjector, so the service and its lookups share that one projector instance.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;
using GameUtilities.Communication.Registries.api;
using UnityEngine;
using UnityUtilities.Communication;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena
{
    public class MatchArenaConfig : AConfigComponent
    {
        [SerializeField] private ArenaProjector arenaProjector;

        public override void Bind(IBinder binder)
        {
            binder.BindService
            (
                new MatchArenaService(arenaProjector)
            );
        }
    }
}
