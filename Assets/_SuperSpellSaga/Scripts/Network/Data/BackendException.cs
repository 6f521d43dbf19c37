/*
 * Carries three error details for a failed backend call: an HTTP error kind, the numeric HTTP
 * status and a backend error code. Both constructors store all three the same way and differ only
 * in whether an inner exception is kept. GetErrorCode lets callers read the backend code from any
 * caught exception, and the HasBackendErrorCode overloads test it.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network
{
    public class BackendException : Exception
    {
        /// <summary>
        /// Any exception that is not a BackendException maps to None, so callers can check any
        /// failure.
        /// </summary>
        public static EBackendErrorCode GetErrorCode(Exception exception)
        {
            if (exception is BackendException backendException)
            {
                return backendException.BackendErrorCode;
            }

            return EBackendErrorCode.None;
        }

        /// <summary>
        /// backendCode defaults to None, which means the server gave no specific error.
        /// </summary>
        public BackendException(string msg, EHttpErrorCode errorCode, int httpStatusCode, EBackendErrorCode backendCode = EBackendErrorCode.None) : base (msg)
        {
            HttpErrorCode = errorCode;
            HttpStatusCode = httpStatusCode;
            BackendErrorCode = backendCode;
        }
        
        /// <summary>
        /// The wrapped exception becomes InnerException, so the underlying failure stays reachable.
        /// </summary>
        public BackendException(string msg, EHttpErrorCode errorCode, Exception subException, int httpStatusCode, EBackendErrorCode backendCode = EBackendErrorCode.None) : base (msg, subException)
        {
            HttpErrorCode = errorCode;
            HttpStatusCode = httpStatusCode;
            BackendErrorCode = backendCode;
        }

        public EHttpErrorCode HttpErrorCode
        {
            get;
            set;
        }

        public EBackendErrorCode BackendErrorCode
        {
            get;
            set;
        }

        public int HttpStatusCode
        {
            get;
            set;
        }

        /// <summary>
        /// An exception built without a backendCode argument returns false here.
        /// </summary>
        public bool HasBackendErrorCode()
        {
            return BackendErrorCode != EBackendErrorCode.None;
        }
        
        /// <summary>
        /// Passing None returns true exactly when the parameterless overload returns false.
        /// </summary>
        public bool HasBackendErrorCode(EBackendErrorCode code)
        {
            return BackendErrorCode == code;
        }
    }
}
