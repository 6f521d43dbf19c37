/*
 * A serializable map slot that holds its definition id and the reward currently placed in it.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

	[Serializable]
	public class BackendMapSlot {
		
		public string id;
		public int mapSlotDefinitionId;
		public BackendMapReward mapReward;
		
		/// <summary>
		/// The hash comes only from mapSlotDefinitionId, so two slots with the same definition id
		/// share a hash code whatever their id or reward.
		/// </summary>
		public override int GetHashCode() {
			return this.mapSlotDefinitionId.GetHashCode();
		}
	}
}
