/*
 * A serializable wrapper that holds a single value of type T in a field named value.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendGenericValue<T> {
		public T value;
	}
}
