/*
 * A serializable pair whose two values are both strings, used for key–value parameters.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendStringPair : BackendGenericPair<string, string> { }
}
