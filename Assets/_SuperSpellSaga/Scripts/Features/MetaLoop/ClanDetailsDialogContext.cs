/*
 * Dialog context that carries the Clan a details dialog should show.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanDetailsDialogContext : IDialogContext
    {
        public Clan Clan { get; set; }
    }
}
