/*
 * Context for a clan banner dialog, carrying the current ClanIcon and a callback that receives a
 * ClanIcon.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.DialogContexts
{
    public class ClanBannerDialogContext : IDialogContext
    {
        public ClanIcon Icon { get; set; }
        public Action<ClanIcon> Callback;
    }
}
