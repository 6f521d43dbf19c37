/*
 * Menu runtime state holding a single dialog stack snapshot, created together with the state.
 */
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main
{
	public class MenuRuntimeState : IRuntimeState
	{
		public readonly DialogStackSnapshot DialogSnapshot = new DialogStackSnapshot();
	}
}
