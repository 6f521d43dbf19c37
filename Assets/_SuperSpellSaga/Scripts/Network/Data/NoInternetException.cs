/*
 * Exception whose parameterless constructor always sets a fixed no-connection message.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network
{
    public class NoInternetException : Exception
    {
        public NoInternetException() : base("No internet connection.")
        {
        }
    }
}
