/*
 * Default matchmaking intro whose only content is a header text taken from a
 * DefaultMatchmakingIntroSetup.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros
{
    public class DefaultMatchmakingIntro : MatchmakingIntro<DefaultMatchmakingIntroSetup>
    {
        [UnityEngine.SerializeField]
        private LocalizedTextComponent headerTxt;

        protected override void Setup(DefaultMatchmakingIntroSetup setup)
        {
            base.Setup(setup);

            // A null setup, such as a setup of another type that the generic base turned into
            // null, or a null header clears the header with EmptyText instead of leaving the
            // prefab's text.
            if (setup != null && setup.HeaderText != null)
            {
                headerTxt.SetText(setup.HeaderText);
            }
            else
            {
                headerTxt.SetText(EmptyText.Instance);
            }
        }
    }

    public class DefaultMatchmakingIntroSetup : IMatchmakingIntroSetup
    {
        public ILocalizedText HeaderText { get; set; }

        public DefaultMatchmakingIntroSetup(ILocalizedText headerText)
        {
            HeaderText = headerText;
        }
    }
}
