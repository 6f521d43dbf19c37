/*
 * Signal carrying a single bool for KTplay availability changes.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.KTplay.Signals
{
  public class KTplayAvailabilityChangedSignal : Signal<bool>
  {
  }
}
