/*
 * A serializable generic holder for two values. Named subclasses fix the type arguments, as
 * StringIntPair and IntPair do.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	
	[Serializable]
	public class BackendGenericPair<TFirst, TSecond> {
		
		public TFirst valueOne;
		public TSecond valueTwo;

		/// <summary>
		/// The parameterless constructor lets subclasses be built with object initializers, as the
		/// Create factories for StringIntPair and IntPair are.
		/// </summary>
		public BackendGenericPair() {}
		
		public BackendGenericPair(TFirst valueOne, TSecond valueTwo) {
			this.valueOne = valueOne;
			this.valueTwo = valueTwo;
		}
		
	}
}
