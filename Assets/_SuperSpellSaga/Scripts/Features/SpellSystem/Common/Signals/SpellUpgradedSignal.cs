/*
 * Signal carrying a SpellUpgradeResult, which holds the before and after values of an upgrade.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals
{
    public class SpellUpgradedSignal : Signal<SpellUpgradeResult>
    {
    }
}
