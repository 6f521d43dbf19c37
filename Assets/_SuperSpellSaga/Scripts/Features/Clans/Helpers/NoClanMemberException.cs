/*
 * Declares an exception type with no message of its own and no inner exception.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Helpers
{
    public class NoClanMemberException : Exception
    {
        public NoClanMemberException()
        {
        }
    }
}
