/*
 * Exception with a fixed message reporting a match hashcode mismatch.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Exceptions
{
    public class HashcodeMismatchException : Exception
    {
        public HashcodeMismatchException() : base("Match Hashcode Mismatch")
        {
        }
    }
}
