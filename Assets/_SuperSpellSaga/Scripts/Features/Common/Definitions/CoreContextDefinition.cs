/*
 * Menu-creatable asset that supplies the core game context with its config entries. GetConfigs
 * yields them lazily in the order written, and each entry is created only when the sequence
 * reaches it. Most entries are built new on every enumeration. LocalizationConfig is the
 * serialized reference itself, and AdConfig receives the serialized IronSourceEventsPrefab.
 * ClanConfig is one of these entries; its Bind registers clan serializers, services, commands and
 * the CLANS feature.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Facebook;
using Assets._SuperSpellSaga.Scripts.Features.Ads;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Config;
using Assets._SuperSpellSaga.Scripts.Features.Clans;
using Assets._SuperSpellSaga.Scripts.Features.Common;
using Assets._SuperSpellSaga.Scripts.Features.Localization;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellConversion;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Features.UnlockTokens;
using Assets._SuperSpellSaga.Scripts.KTplay;
using Assets._SuperSpellSaga.Scripts.Meta.Quests;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Native;
using Assets._SuperSpellSaga.Scripts.Support;
using Assets._SuperSpellSaga.Scripts.Components.Common.Configs;
using GameUtilities.Communication.Configs.api;
using UnityEngine;
using UnityUtilities.Communication;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Definitions
{
    [CreateAssetMenu(fileName = "CoreContext", menuName = "SuperSpellSaga/Context/Core context")]
    public class CoreContextDefinition : GameContextDefinition
    {
        /// <summary>
        /// Assigned on the asset and handed to AdConfig's constructor each time the configs are
        /// enumerated.
        /// </summary>
        public GameObject IronSourceEventsPrefab;
        /// <summary>
        /// Yielded as-is, so an unassigned field puts a null entry into the sequence.
        /// </summary>
        public LocalizationConfig LocalizationConfig;
        protected override IEnumerable<IConfigEntry> GetConfigs()
        {
            // The sequence is produced in this order. ClanConfig.Bind looks up FeatureService
            // through GlobalContext, so whatever provides that service must be handled before
            // ClanConfig.
            yield return new CoreConfig();
            yield return new AssetLoadingConfig();
            yield return LocalizationConfig;
            yield return new RuntimeStateConfig();
            yield return new ThirdPartyConfig();
            yield return new FacebookConfig();
            yield return new SceneManagementConfig();
            yield return new PhotonSerializerConfig();
            yield return new AudioConfig();
            yield return new MapRewardConfig();
            yield return new SocialConfig();
            yield return new ClanConfig();
            yield return new ShopConfig();
            yield return new UnlockTokenConfig();
            yield return new SpellConversionConfig();
            yield return new CoreTutorialConfig();
            yield return new NotificationConfig();
            yield return new KTplayConfig();
            yield return new AdConfig(IronSourceEventsPrefab);
            yield return new SpellSharingConfig();
            yield return new SupportConfig(); 
        }
    }
}
