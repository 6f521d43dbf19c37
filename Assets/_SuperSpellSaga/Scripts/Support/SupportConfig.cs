using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;

namespace Assets._SuperSpellSaga.Scripts.Support
{
    /// <summary>
    /// Communication Lib - Entity that binds the support service
    /// </summary>
    public class SupportConfig : IConfigEntry
    {
        /// <summary>
        /// A new SupportService is created each time Bind is called.
        /// </summary>
        public void Bind(IBinder binder)
        {
            binder
                .BindService<SupportService>(new SupportService());
        }
    }
}
