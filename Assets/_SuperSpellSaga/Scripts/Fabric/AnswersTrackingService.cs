using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Fabric
{
    /// <summary>
    /// Tracking through Fabric Answers. Fabric reports crashes only (see CrashlyticsController);
    /// Answers has no tracking events registered, so Init has nothing to set up.
    /// </summary>
    public class AnswersTrackingService : IService
    {
        public void Init()
        {
        }
    }
}
