using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers
{
    /// <summary>
    /// Main dialog context for opening a replay, with the friend, profile, match id and tab to
    /// show.
    /// </summary>
    public class ReplayMainDialogContext : IDialogContext
    {
        public Friend Friend;
        public PublicProfile PlayerProfile;
        public string MatchId;
        public EMainDialogTabs MainDialogTab;
    }
}
