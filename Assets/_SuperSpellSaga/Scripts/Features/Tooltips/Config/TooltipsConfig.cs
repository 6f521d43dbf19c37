/*
 * Configuration entry for tooltips whose Bind registers nothing with the binder it receives.
 */
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Configs.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Tooltips.Config {
	public class TooltipsConfig : IConfigEntry {
		public void Bind(IBinder binder) {
		}
	}
}
