/*
 * Selects which area the unlock dialog shows and which listener it tells when fully shown and
 * closed.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AreaUnlock
{
    public class AreaUnlockDialogContext : IDialogContext
    {
        public int UnlockedAreaId;
        public AreaUnlockDialog.IListener Listener;
    }
}
