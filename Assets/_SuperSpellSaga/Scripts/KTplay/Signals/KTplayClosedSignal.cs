using System;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.KTplay.Signals
{
  /// <summary>
  /// Signal is dispatched when the KTplay window is closed.
  /// </summary>
  /// <remarks>
  /// Parameter contains the duration KTplay was open.
  /// </remarks>
  public class KTplayClosedSignal : Signal<TimeSpan>
  {
  }
}
