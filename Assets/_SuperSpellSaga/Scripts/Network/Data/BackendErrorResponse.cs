/*
 * Serializable backend error body carrying only an error code string.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendErrorResponse
    {
        public string errorCode;
    }
}
