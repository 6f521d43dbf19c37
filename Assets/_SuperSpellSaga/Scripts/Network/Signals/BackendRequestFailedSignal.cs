/*
 * Signal carrying a failed request's type and its exception; the generic Dispatch fills in the
 * type from its type argument.
 */
using System;
using Galbezo.Network.Requests;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Network.Signals
{
    public class BackendRequestFailedSignal : Signal<Type, Exception>
    {
        public void Dispatch<T>(Exception exception)
            where T : IBackendRequest
        {
            Dispatch(typeof(T), exception);
        }
    }
}
