/*
 * Serializable records that link a shop item id to the one it replaces, sent wrapped in a list
 * under value.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

	[Serializable]
	public class BackendReplaceOfferData {
		
		public string shopitemid;
		public string replaces;
		
	}
	
	[Serializable]
	public class BackendReplaceOfferDataList : BackendGenericValue<List<BackendReplaceOfferData>> {}
}
