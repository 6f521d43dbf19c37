/*
 * Carries the clan for a modify dialog; IsNew is true exactly when Clan is null, so leaving Clan
 * unset marks the context as new.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.DialogContexts
{
    public class ClanModifyDialogContext : IDialogContext
    {
        public Clan Clan { get; set; }

        public bool IsNew
        {
            get { return Clan == null; }
        }
    }
}
