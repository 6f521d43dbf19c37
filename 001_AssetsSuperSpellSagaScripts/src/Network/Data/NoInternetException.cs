using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    public class NoInternetException : Exception
    {
        /// <summary>
        /// Fixed message; carries no extra data.
        /// </summary>
        public NoInternetException() : base("No internet connection.")
        {
        }
    }
}
