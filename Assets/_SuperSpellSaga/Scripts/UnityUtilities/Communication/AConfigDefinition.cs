/*
 * A config entry stored as a ScriptableObject asset; subclasses implement Bind against the given
 * IBinder.
 */
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using UnityEngine;

namespace UnityUtilities.Communication
{
    public abstract class AConfigDefinition : ScriptableObject, IConfigEntry
    {
        public abstract void Bind(IBinder binder);
    }
}
