/*
 * Serializable presentation data for one character: localization keys for name and subtitle, a sex
 * string, and asset paths for UI sprites and a spellbook insignia transform. The path fields hold
 * only strings. Each sprite or transform property calls the global AssetLoadingService's LoadAsset
 * with its path on every read, so callers that use an asset repeatedly can keep the returned
 * reference.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Helpers;
using GameUtilities.Communication.Registries.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Models
{
    [Serializable]
    public class CharacterDetailsDefinition
    {
        [SerializeField]
        [LocaKey(true)] private ObscuredString characterName;

        [SerializeField]
        [LocaKey(false)] private ObscuredString characterSubtitle;

        [SerializeField] private ObscuredString characterSex;

        [AssetPath(typeof(Sprite), true)]
        [SerializeField] private string heroCellBackground;

        [AssetPath(typeof(Sprite), true)]
        [SerializeField] private string emblem;

        [AssetPath(typeof(Sprite), true)]
        [SerializeField] private string shopCover;

        [AssetPath(typeof(Transform), true)]
        [SerializeField] private string spellbookInsignia;

        public ObscuredString CharacterName => characterName;
        public ObscuredString CharacterSubtitle => characterSubtitle;
        public ObscuredString CharacterSex => characterSex;


        /// <summary>
        /// The path is resolved only when the property is read, so the AssetLoadingService must be
        /// registered in GlobalContext by then.
        /// </summary>
        public Sprite HeroCellBackground => GlobalContext.GetService<AssetLoadingService>().LoadAsset<Sprite>(heroCellBackground);
        public Sprite Emblem => GlobalContext.GetService<AssetLoadingService>().LoadAsset<Sprite>(emblem);
        public Sprite ShopCover => GlobalContext.GetService<AssetLoadingService>().LoadAsset<Sprite>(shopCover);
        public Transform SpellbookInsignia => GlobalContext.GetService<AssetLoadingService>().LoadAsset<Transform>(spellbookInsignia);
    }
}
