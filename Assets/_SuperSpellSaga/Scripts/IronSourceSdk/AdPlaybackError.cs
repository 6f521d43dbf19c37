/*
 * Copies the code, error code and description of an IronSource error into read-only properties, so
 * ad failures can be passed on without the SDK type.
 */
namespace Assets._SuperSpellSaga.Scripts.IronSourceSdk
{
    public class AdPlaybackError
    {
        public int Code { get; private set; }
        public int ErrorCode { get; private set; }
        public string Description { get; private set; }
        public AdPlaybackError(IronSourceError error)
        {
            Code = error.getCode();
            ErrorCode = error.getErrorCode();
            Description = error.getDescription();
        }
    }
}
