/*
 * Registers one SpellSharingService instance through the binder under its own type. The service
 * builds its three handlers in its constructor, so their in-flight guards last as long as this
 * instance.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Handlers;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Extensions;
using UnityUtilities.Communication.Commands.BackendCommands;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing
{
    public class SpellSharingConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            binder.BindService<SpellSharingService>(new SpellSharingService());
        }
    }
}
