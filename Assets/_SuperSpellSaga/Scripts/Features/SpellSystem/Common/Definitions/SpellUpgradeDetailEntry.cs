/*
 * Serializable display row for a spell upgrade: an icon, a title, a base power and a multiplier.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [Serializable]
    public class SpellUpgradeDetailEntry
    {
        [SerializeField]
        private Sprite icon;

        [SerializeField]
        private string title;

        [SerializeField]
        private int basePower;

        [SerializeField]
        private int powerMultiplier = 1;

        public Sprite Icon
        {
            get { return icon; }
        }

        public string Title
        {
            get { return title; }
        }

        public int BasePower
        {
            get { return basePower; }
        }

        /// <summary>
        /// Exposes the powerMultiplier field under a shorter name. A new entry defaults to 1.
        /// </summary>
        public int Multiplier
        {
            get { return powerMultiplier; }
        }
    }
}
