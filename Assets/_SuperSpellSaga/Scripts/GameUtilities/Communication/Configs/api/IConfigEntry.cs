using GameUtilities.Communication.Registries.api;

namespace GameUtilities.Communication.Configs.api
{
    /// <summary>
    /// One part of a context's setup: binds its models, services and signal handlers when the
    /// context is installed.
    /// </summary>
    public interface IConfigEntry
    {
        void Bind(IBinder binder);
    }
}
