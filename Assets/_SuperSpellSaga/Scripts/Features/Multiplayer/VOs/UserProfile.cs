/*
 * Presents the local User as an IPlayerProfile. Each property is read from the user and its active
 * hero at the moment of access, so values follow whichever hero is active. The hero-based members
 * need HeroStorage.ActiveHero to be non-null.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class UserProfile : IPlayerProfile
    {
        private readonly User user;

        public UserProfile(User user)
        {
            this.user = user;
        }

        public string PlayerTag => user.PlayerTag;
        public string PlayerName => user.PlayerName;
        /// <summary>
        /// Returns NoClanInfo when the user has no clan, and otherwise builds a new ClanInfo on
        /// every read.
        /// </summary>
        public IClanInfo ClanInfo
        {
            get
            {
                if (user.Clan == null)
                {
                    return NoClanInfo.Instance;
                }

                var clanInfo = new ClanInfo(user.Clan);

                return clanInfo;
            }
        }
        public EPlayerTypes PlayerType => EPlayerTypes.Human;
        public ObscuredInt CharacterDefinitionId => user.HeroStorage.ActiveHero.Definition.Id;
        public ObscuredInt SkinId => user.HeroStorage.ActiveHero.ActiveSkin.Id;
        public ObscuredInt CharacterLevel => user.HeroStorage.ActiveHero.Level;
        public ObscuredInt Elo => user.HeroStorage.ActiveHero.Elo;
        public ObscuredInt AreaId => user.AreaDefinitionId.Value;

        /// <summary>
        /// Builds the deck from the active hero's spell tree on each access.
        /// </summary>
        public ISpellCardDeck Deck => user.HeroStorage.ActiveHero.SpellTree.GetCardDeck();
    }
}
