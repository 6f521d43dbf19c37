/*
 * Holds designer-set starting values for a new user, along with a clan creation cost and a log
 * level. These are edited on a ScriptableObject asset, since CreateAssetMenu only applies to
 * those, and are exposed as read-only properties.
 */
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Emotes;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Definitions
{
    [CreateAssetMenu(fileName = "UserDefinition", menuName = "SuperSpellSaga/User/User Setup")]
    public class UserDefinition : ADefinition
    {
        [SerializeField] private int startSoftCurrency;
        [SerializeField] private int startHardCurrency;
        [SerializeField] private int startCredits;
        [SerializeField] private int startUnlockTokens;
        [SerializeField] private int startRenamingTokens;
        [SerializeField] private CharacterDefinition startHero;
        [SerializeField] private AreaDefinition startArea;
        /// <summary>
        /// StartEmotes returns this same list object rather than a copy, so a caller that adds or
        /// removes entries changes the list that every other reader of this asset sees.
        /// </summary>
        [SerializeField] private List<EmoteDefinition> startEmotes;
        [SerializeField] private int clanCreationCost;

        [SerializeField] private EGalbezoLogType logLevel;

        public int StartSoftCurrency => startSoftCurrency;
        public int StartHardCurrency => startHardCurrency;
        public int StartCredits => startCredits;
        public int StartUnlockTokens => startUnlockTokens;
        public int StartRenamingTokens => startRenamingTokens;
        public CharacterDefinition StartHero => startHero;
        public AreaDefinition StartArea => startArea;
        public List<EmoteDefinition> StartEmotes => startEmotes;
        public int ClanCreationCost => clanCreationCost;
        public EGalbezoLogType LogLevel => logLevel;
    }
}
