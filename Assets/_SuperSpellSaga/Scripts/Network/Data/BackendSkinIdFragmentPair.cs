/*
 * A serializable pair of a skin id and the number of fragments collected for it.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

	[Serializable]
	public class BackendSkinIdFragmentPair {

		public int skinId;
		public int fragments;
		
	}
}
