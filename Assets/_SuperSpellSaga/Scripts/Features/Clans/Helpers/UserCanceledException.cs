/*
 * Declares an exception type whose message is fixed to say the user canceled.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Helpers
{
    public class UserCanceledException : Exception
    {
        public UserCanceledException() : base("Canceled by user!")
        {
        }
    }
}
