/*
 * Signal carrying a single bool for KTplay activity status changes.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.KTplay.Signals
{
  public class KTplayActivityStatusChangedSignal : Signal<bool>
  {
  }
}
