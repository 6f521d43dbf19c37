/*
 * A signal whose payload is a single DynamicListScroller instance.
 */
using UnityUtilities.Communication.Signals.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.Signals
{
	public class DynamicListEntriesChangedSignal : Signal<DynamicListScroller>
	{
		
	}
}
