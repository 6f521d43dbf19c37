/*
 * Signal whose dispatch carries an Exception, IAPData, Unity Purchasing Product and IIAPPackage
 * together.
 */
using System;
using UnityEngine.Purchasing;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    public class IAPFailedSignal : Signal<Exception, IAPData, Product, IIAPPackage>
    {
    }
}
