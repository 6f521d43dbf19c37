/*
 * Parameterless signal type with no members of its own.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public class OpenedShopSignal : Signal
    {
    }
}
