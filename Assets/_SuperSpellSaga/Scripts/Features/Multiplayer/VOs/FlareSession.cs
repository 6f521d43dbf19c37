/*
 * Plain data holders for a session: its id, its country and the user credentials tied to it.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class FlareUser
    {
        public string PlatformUserId { get; set; }
        public string Password { get; set; }
    }
    
    public class FlareSession
    {
        public string SessionId { get; set; }
        public string Country { get; set; }
        public FlareUser User { get; set; }
    }
}
