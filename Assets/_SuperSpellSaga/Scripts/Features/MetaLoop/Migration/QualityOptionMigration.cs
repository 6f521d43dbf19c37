using Assets._SuperSpellSaga.Scripts.Features.Options.Data;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Migration
{
    /// <summary>
    /// Turns the old frame-rate setting into a true/false quality level: true when the frame rate
    /// was above 30.
    /// </summary>
    public class QualityOptionMigration : IOptionMigration
    {
        public bool Migrate(GameOptions options)
        {
            // This should only ever be executed once anyway but just to make sure
            if (options.HasOption("qualityLevel"))
            {
                return false;
            }
            
            // A missing frame rate counts as 30, which gives low quality.
            var isHighFrameRate = options.GetOption("frameRate", 30) > 30;
            options.SetOption("qualityLevel", isHighFrameRate);
            // Delete only after the new option is set, so the old value is not lost before it is
            // converted.
            options.DeleteOption("frameRate");
            return true;
        }
    }
}
