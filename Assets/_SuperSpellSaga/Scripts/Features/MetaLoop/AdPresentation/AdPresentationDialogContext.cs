/*
 * Passes the controller that AdPresentationDialog calls into while presenting an ad.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AdPresentation
{
    public class AdPresentationDialogContext : IDialogContext
    {
        public IAdPresentationController Controller;
    }
}
