/*
 * Reuses the animator-driven intro with the base setup type and adds no behavior.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros
{
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;

    public class InstantRewardIntro : SimpleRewardIntro<IRewardIntroSetup>
    {
    }
}
