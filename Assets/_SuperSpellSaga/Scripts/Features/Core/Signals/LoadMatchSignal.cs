/*
 * Signal type carrying one MatchLoadParameters value; it declares no members.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Signals {
	public class LoadMatchSignal : Signal<MatchLoadParameters>{ }
}
