using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using UnityEngine;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Signals
{
    /// <summary>
    /// Arguments are a screen position and the currency animations to play toward the bar.
    /// </summary>
    public class SendToCurrencyBarSignal : Signal<Vector2, IEnumerable<CurrencyCollectAnimator.CurrencyAnimationData>> { }
}
