/*
 * A serializable generic holder for three values. It has an empty constructor that leaves the
 * fields at their defaults, and a constructor that sets all three values.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	
	[Serializable]
	public class BackendGenericTriple<TFirst, TSecond, TThird> {
		
		public TFirst valueOne;
		public TSecond valueTwo;
		public TThird valueThree;

		public BackendGenericTriple() {}
		
		public BackendGenericTriple(TFirst valueOne, TSecond valueTwo, TThird valueThree) {
			this.valueOne = valueOne;
			this.valueTwo = valueTwo;
			this.valueThree = valueThree;
		}
		
	}
}
