using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Constants
{
    /// <summary>
    /// A clan region as set up in the region database: the code the backend knows and the
    /// localization key of its display name.
    /// </summary>
    [Serializable]
    public class ClanRegion
    {
        [SerializeField] private string regionCode;
        [SerializeField] private string nameKey;

        public string RegionCode => regionCode;

        public ILocalizedText LocalizedName => new LocalizedText(nameKey);
    }
}
