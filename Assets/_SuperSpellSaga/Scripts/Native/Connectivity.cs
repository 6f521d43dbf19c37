using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Native
{
		/// <summary>
		/// Provides connectivity functionality.
		/// </summary>
		public static class Connectivity
		{
				/// <summary>
				/// An <c>enum</c> for the subtypes of mobile connection.
				/// </summary>
				public enum ConnectionSubType
				{
						/// <summary>
						/// Network type is unknown
						/// </summary>
						NETWORK_TYPE_UNKNOWN = 0,

						/// <summary>
						/// Gprs
						/// </summary>
						NETWORK_TYPE_GPRS = 1,

						/// <summary>
						/// Edge
						/// </summary>
						NETWORK_TYPE_EDGE = 2,

						/// <summary>
						/// Umts
						/// </summary>
						NETWORK_TYPE_UMTS = 3,

						/// <summary>
						/// Cdma
						/// </summary>
						NETWORK_TYPE_CDMA = 4,

						/// <summary>
						/// Evdo 0
						/// </summary>
						NETWORK_TYPE_EVDO_0 = 5,

						/// <summary>
						/// Evdo a
						/// </summary>
						NETWORK_TYPE_EVDO_A = 6,

						/// <summary>
						/// 1 xrtt
						/// </summary>
						NETWORK_TYPE_1xRTT = 7,

						/// <summary>
						/// Hsdpa
						/// </summary>
						NETWORK_TYPE_HSDPA = 8,

						/// <summary>
						/// Hsupa
						/// </summary>
						NETWORK_TYPE_HSUPA = 9,

						/// <summary>
						/// Hspa
						/// </summary>
						NETWORK_TYPE_HSPA = 10,

						/// <summary>
						/// Iden
						/// </summary>
						NETWORK_TYPE_IDEN = 11,

						/// <summary>
						/// Lte
						/// </summary>
						NETWORK_TYPE_LTE = 13,

						/// <summary>
						/// Evdo b
						/// </summary>
						NETWORK_TYPE_EVDO_B = 12,

						/// <summary>
						/// Ehrpd
						/// </summary>
						NETWORK_TYPE_EHRPD = 14,

						/// <summary>
						/// Hspap
						/// </summary>
						NETWORK_TYPE_HSPAP = 15,
				}

				/// <summary>
				/// Checks if any network connection is available.
				/// </summary>
				/// <returns><c>true</c>, if a connection is available, <c>false</c> otherwise.</returns>
				public static bool IsConnected()
				{
						// All calls forward to the one implementation chosen in the static
						// constructor.
						return impl.Isconnected();
				}

				/// <summary>
				/// Checks if Wifi is available.
				/// </summary>
				/// <returns><c>true</c>, if Wifi is available, <c>false</c> otherwise.</returns>
				public static bool IsConnectedToWifi()
				{
						return impl.IsConnectedToWifi();
				}

				/// <summary>
				/// Checks if mobile connection is available.
				/// </summary>
				/// <returns><c>true</c>, if mobile connection is available, <c>false</c> otherwise.</returns>
				public static bool IsConnectedToMobile()
				{
						return impl.IsConnectedToMobile();
				}

				/// <summary>
				/// Checks if a fast connections is available.
				/// </summary>
				/// <returns><c>true</c>, if a fast connection is available, <c>false</c> otherwise.</returns>
				public static bool HasFastConnection()
				{
						return impl.HasFastConnection();
				}

				/// <summary>
				/// Gets the subtype of the connection.
				/// </summary>
				/// <returns>The connection subtype.</returns>
				public static ConnectionSubType GetSubType()
				{
						return impl.GetSubType();
				}

				/// <summary>
				/// Interface defining the implementation of <see cref="Connectivity"/>.
				/// </summary>
				private interface IImpl
				{
						/// <summary>
						/// Checks if any network connection is available.
						/// </summary>
						/// <returns><c>true</c>, if a connection is available, <c>false</c> otherwise.</returns>
						bool Isconnected();

						/// <summary>
						/// Checks if Wifi is available.
						/// </summary>
						/// <returns><c>true</c>, if Wifi is available, <c>false</c> otherwise.</returns>
						bool IsConnectedToWifi();

						/// <summary>
						/// Checks if mobile connection is available.
						/// </summary>
						/// <returns><c>true</c>, if mobile connection is available, <c>false</c> otherwise.</returns>
						bool IsConnectedToMobile();

						/// <summary>
						/// Checks if a fast connections is available.
						/// </summary>
						/// <returns><c>true</c>, if a fast connection is available, <c>false</c> otherwise.</returns>
						bool HasFastConnection();

						/// <summary>
						/// Gets the subtype of the current connection type.
						/// </summary>
						/// <returns>The subtype.</returns>
						ConnectionSubType GetSubType();
				}

				/// <summary>
				/// Android implementation class
				/// </summary>
				private class AndroidImpl : IImpl
				{
						#region Implementation of IImpl

						/// <summary>
						/// Checks if any network connection is available.
						/// </summary>
						/// <returns><c>true</c>, if a connection is available, <c>false</c> otherwise.</returns>
						public bool Isconnected()
						{
								// The Java side is reached by method name; renaming a method there
								// without changing this string makes every call fall back to the
								// default value.
								return CallStatic<bool>("isConnected");
						}

						/// <summary>
						/// Checks if Wifi is available.
						/// </summary>
						/// <returns><c>true</c>, if Wifi is available, <c>false</c> otherwise.</returns>
						public bool IsConnectedToWifi()
						{
								return CallStatic<bool>("isConnectedWifi");
						}

						/// <summary>
						/// Checks if mobile connection is available.
						/// </summary>
						/// <returns><c>true</c>, if mobile connection is available, <c>false</c> otherwise.</returns>
						public bool IsConnectedToMobile()
						{
								return CallStatic<bool>("isConnectedMobile");
						}

						/// <summary>
						/// Checks if a fast connections is available.
						/// </summary>
						/// <returns><c>true</c>, if a fast connection is available, <c>false</c> otherwise.</returns>
						public bool HasFastConnection()
						{
								return CallStatic<bool>("hasFastConnection");
						}

						/// <summary>
						/// Gets the subtype of the current connection type.
						/// </summary>
						/// <returns>The subtype.</returns>
						public ConnectionSubType GetSubType()
						{
								// The native int is cast with no range check, so a value outside
								// the listed members still comes back as a ConnectionSubType with
								// no name.
								return (ConnectionSubType)CallStatic<int>("getSubConnectionType");
						}

						#endregion

						/// <summary>
						/// Invokes the native method <c>method</c>.
						/// </summary>
						/// <param name="method">Method.</param>
						/// <typeparam name="T">Return type of the method.</typeparam>
						private T CallStatic<T>(string method)
						{
								// The default value is what callers get when the native call
								// throws: false for the bool queries and 0, which is
								// NETWORK_TYPE_UNKNOWN, for the subtype.
								var result = default(T);
								try
								{
										// The Java class handle is opened and released on every
										// call, so nothing stays open between queries.
										using (var jc = new AndroidJavaClass("com.galbezo.core.UnityConnectivity"))
										{
												result = jc.CallStatic<T>(method);
										}
								}
								catch (System.Exception e)
								{
										// Exceptions are logged and swallowed, so callers never
										// see a failure, only the default value.
										Debug.LogException(e);
								}

								return result;
						}
				}

				/// <summary>
				/// Null  implementation class
				/// </summary>
				private class NullImpl : IImpl
				{
						#region Implementation of IImpl

						/// <summary>
						/// Checks if any network connection is available.
						/// </summary>
						/// <returns><c>true</c>, if a connection is available, <c>false</c> otherwise.</returns>
						public bool Isconnected()
						{
								// Reports no connection of any kind, and UNKNOWN for the subtype.
								return false;
						}

						/// <summary>
						/// Checks if Wifi is available.
						/// </summary>
						/// <returns><c>true</c>, if Wifi is available, <c>false</c> otherwise.</returns>
						public bool IsConnectedToWifi()
						{
								return false;
						}

						/// <summary>
						/// Checks if mobile connection is available.
						/// </summary>
						/// <returns><c>true</c>, if mobile connection is available, <c>false</c> otherwise.</returns>
						public bool IsConnectedToMobile()
						{
								return false;
						}

						/// <summary>
						/// Checks if a fast connections is available.
						/// </summary>
						/// <returns><c>true</c>, if a fast connection is available, <c>false</c> otherwise.</returns>
						public bool HasFastConnection()
						{
								return false;
						}

						/// <summary>
						/// Gets the subtype of the current connection type.
						/// </summary>
						/// <returns>The subtype.</returns>
						public ConnectionSubType GetSubType()
						{
								return ConnectionSubType.NETWORK_TYPE_UNKNOWN;
						}

						#endregion
				}

				private static readonly IImpl impl;

				static Connectivity()
				{
						// Always the Android implementation, on every platform; where the Java
						// class cannot be reached, each query logs an exception and returns the
						// default value.
						impl = new AndroidImpl();
				}
		}
}
