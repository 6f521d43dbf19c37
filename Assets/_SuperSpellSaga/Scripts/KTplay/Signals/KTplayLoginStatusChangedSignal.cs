/*
 * Signal carrying a single bool for KTplay login status changes.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.KTplay.Signals
{
  public class KTplayLoginStatusChangedSignal : Signal<bool>
  {
  }
}
