/*
 * A record that pairs a definition id string with the reward granted for it.
 */
namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	public class BackendIAPReward {

		public string definitionId;
		public BackendRewardResult reward;

	}
}
