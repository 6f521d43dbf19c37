/*
 * A serializable event record with ids, a type, the time left, a lifetime flag, a placement and
 * custom string key–value parameters.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

	[Serializable]
	public class BackendGalbezoEvent {
		
		public string id;
		
		public string eventId;
		public string eventType;
		public float timeLeft;
		public bool hasLifetime;
		public string placement;
		
		public List<BackendStringPair> customParams;
		
	}
	
	/// <summary>
	/// This wraps the event list in the inherited field named value.
	/// </summary>
	[Serializable]
	public class BackendGalbezoEventList : BackendGenericValue<List<BackendGalbezoEvent>> {}
}
