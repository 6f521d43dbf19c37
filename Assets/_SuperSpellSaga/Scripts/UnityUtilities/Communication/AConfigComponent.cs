/*
 * A config entry authored as a scene component; subclasses implement Bind against the given
 * binder.
 */
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using UnityEngine;

namespace UnityUtilities.Communication
{
    public abstract class AConfigComponent : MonoBehaviour, IConfigEntry
    {
        public abstract void Bind(IBinder binder);
    }
}
