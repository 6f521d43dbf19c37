/*
 * Opens the clan details dialog for a clan tag. The player's own clan is taken straight from
 * ClanService with no request. Any other clan is fetched through the injected service's handler,
 * and the dialog opens from the success callback. Missing-internet and backend failures end
 * quietly, while any other failure shows the default error.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Commands.Events;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.VOs;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Britevik.Utilities;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Commands
{
    public class ShowClanDetailsCommand : ICommand<string>
    {
        private readonly ClanService clanService;
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ShowClanDetailsCommand));

        public ShowClanDetailsCommand(ClanService clanService)
        {
            this.clanService = clanService;
        }

        public void Execute(string clanTag)
        {
            // The own-clan check and lookup go through GlobalContext, while the fetch for other
            // clans uses the injected clanService.
            if (GlobalContext.GetService<ClanService>()
                .IsPlayerClan(clanTag))
            {
                OnClanReceived(GlobalContext.GetService<ClanService>()
                    .GetPlayerClan());
            }
            else
            {
                clanService.GetHandler.GetClan(clanTag)
                    .Done(OnClanReceived, OnFailed);
            }
        }

        private void OnClanReceived(Clan clan)
        {
            ClanDetailsDialogContext data = new ClanDetailsDialogContext {Clan = clan};
            GlobalContext.GetSignal<OpenDialogSignal>()
                .Dispatch<ClanDetailsDialog>(data);
        }

        /// <summary>
        /// NoInternetException and BackendException return here without showing anything; every
        /// other exception goes to ErrorService with ErrorCodes.Default.
        /// </summary>
        private void OnFailed(Exception exception)
        {
            if (exception is NoInternetException || exception is BackendException)
            {
                return;
            }

            GlobalContext.GetService<ErrorService>()
                .ShowError(ErrorCodes.Default, exception);
        }
    }
}
