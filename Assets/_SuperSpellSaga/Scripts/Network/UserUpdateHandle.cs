/*
 * Immutable ticket holding the id from BackendResponseHandler.RegisterUserUpdate.
 */
namespace Assets._SuperSpellSaga.Scripts.Network
{
    public class UserUpdateHandle
    {
        public readonly int Id;

        public UserUpdateHandle(int id)
        {
            Id = id;
        }
    }
}
