/*
 * A serializable wrapper for one string, stored in a field named value.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendString {
		public string value;
	}
}
