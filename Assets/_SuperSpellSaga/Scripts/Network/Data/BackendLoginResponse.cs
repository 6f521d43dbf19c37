/*
 * A serializable login payload: the user, their clan, the event list, a clan list, the user
 * modification result and dynamic localisations.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	
	[Serializable]
	public class BackendLoginResponse {
		
		public BackendUser user;
		public BackendClan clan;
		public List<BackendEvent> eventList;
		public BackendClanList clanList;
        public BackendUserModificationResult userModificationResult;
        public List<BackendDynamicLocalisation> dynamicLocalisations;

    }
}
