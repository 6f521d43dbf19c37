#region Using Statements

using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

#endregion


namespace Assets._SuperSpellSaga.Scripts.Facebook
{
    /// <summary>
    /// Binds the Facebook service, initialised before it is bound, keeps the profile's Facebook ID
    /// in step with UpdateFacebookIdSignal and logs in on FacebookLoginSignal.
    /// </summary>
    public class FacebookConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            var facebookService = new FacebookService();
            facebookService.Init();
            binder.BindService<FacebookService>(facebookService);

            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<UpdateFacebookIdSignal>(), new UpdateFacebookIdCommand());
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<FacebookLoginSignal>(), new FacebookLoginCommand());
        }
    }
}
