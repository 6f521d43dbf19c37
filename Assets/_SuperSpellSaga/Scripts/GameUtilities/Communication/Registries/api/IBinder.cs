using GameUtilities.Communication.Models.api;
using GameUtilities.Communication.Services.api;

namespace GameUtilities.Communication.Registries.api
{
    /// <summary>
    /// Handed to each config entry while its context installs; what is bound through it belongs
    /// to that context and goes away when the context is uninstalled.
    /// </summary>
    public interface IBinder
    {
        ISignalBinder SignalBinder { get; }

        void BindModel<T>(T model) where T : IModel;

        void BindService<T>(T service) where T : IService;
    }
}
