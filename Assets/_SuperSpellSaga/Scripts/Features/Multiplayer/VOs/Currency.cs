/*
 * Tracks the amount of one reward type, stored as an ObscuredInt and readable through implicit
 * conversions to ObscuredInt or int. Every change goes through SetAmount, which raises
 * OnAmountChanged with the old and new values.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class Currency
    {
        public ERewardType RewardType { get; private set; }

        public ObscuredInt Amount { get; private set; }

        public Currency(ERewardType rewardType)
        {
            RewardType = rewardType;
            Amount = 0;
        }

        public static implicit operator ObscuredInt(Currency currency)
        {
            return currency.Amount;
        }

        public static implicit operator int(Currency currency)
        {
            return currency.Amount;
        }

        public event Action<int, int> OnAmountChanged;

        public void SetAmount(int amount)
        {
            int oldValue = Amount;
            var newValue = amount;
            Amount = amount;
            // The event fires even when the new amount equals the old one.
            OnAmountChanged.TryInvoke(oldValue, newValue);
        }

        public void Add(int amount)
        {
            SetAmount(Amount + amount);
        }

        public void Substract(int amount)
        {
            SetAmount(Amount - amount);
        }

        /// <summary>
        /// Only substract if the value is less then the total amount. Otherwise do not substract anything
        /// </summary>
        public bool ValidateSubstract(int amount)
        {
            // Subtracts only when enough is held: with 10, ValidateSubstract(10) leaves 0 and
            // returns true, while 11 returns false and leaves 10. A negative amount passes the
            // check and raises the total.
            if (Amount >= amount)
            {
                SetAmount(Amount - amount);
                return true;
            }
            return false;
        }
    }
}
