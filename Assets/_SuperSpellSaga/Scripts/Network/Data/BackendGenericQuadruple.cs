/*
 * A serializable generic holder for four values, valueOne to valueFour. It has an empty
 * constructor that leaves every field at its default, and a constructor that sets all four values
 * in order.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	
	[Serializable]
	public class BackendGenericQuadruple<TFirst, TSecond, TThird, TFourth> {
		
		public TFirst valueOne;
		public TSecond valueTwo;
		public TThird valueThree;
		public TFourth valueFour;

		public BackendGenericQuadruple() {}
		
		public BackendGenericQuadruple(TFirst valueOne, TSecond valueTwo, TThird valueThree, TFourth valueFour) {
			this.valueOne = valueOne;
			this.valueTwo = valueTwo;
			this.valueThree = valueThree;
			this.valueFour = valueFour;
		}
		
	}
}
