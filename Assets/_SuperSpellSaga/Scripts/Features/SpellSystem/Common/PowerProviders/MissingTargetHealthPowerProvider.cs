/*
 * Returns how many hitpoints the target is missing, MaxHitpoints minus Hitpoints, floored at zero
 * when Hitpoints exceeds the maximum.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.PowerProviders
{
    public class MissingTargetHealthPowerProvider : IPowerProvider
    {
        public int GetPower(SpellCastTargetVO data)
        {
            return Mathf.Max(data.Player.MaxHitpoints - data.Player.Hitpoints, 0);
        }
    }
}
