/*
 * Serializable bundle of the scene objects the defeat steps share: the defeat animator, the hero
 * rank widget and the stage points widget. They are exposed through getters only, so steps can use
 * them but cannot replace them.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.ResultWidgets;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.PvP
{
    [System.Serializable]
    public class PvPDefeatComponentRefs
    {
        [SerializeField] private PvPDefeatAnimator animator;
        [SerializeField] private MatchResultHeroRankWidget heroRankWidget;
        [SerializeField] private MatchResultCurrencyWidget stagePointsWidget;
        
        public PvPDefeatAnimator Animator => animator;
        public MatchResultHeroRankWidget HeroRankWidget => heroRankWidget;
        public MatchResultCurrencyWidget StagePointsWidget => stagePointsWidget;
        
    }
}
