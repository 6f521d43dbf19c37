using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.KTplay.Signals
{
  /// <summary>
  /// Signal will be dispatched when the KTplay window is shown.
  /// </summary>
  /// <remarks>
  /// Typically, KTplay does not open automatically.
  /// </remarks>
  public class KTplayOpenedSignal : Signal
  {
  }
}
