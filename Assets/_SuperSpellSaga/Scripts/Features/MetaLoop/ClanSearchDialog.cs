/*
 * Dialog for finding clans, made up of a filter widget, a search button, a result list and a
 * footer button that closes it. The search button is interactable only while ClanService's search
 * handler accepts the current filter; this is checked on open and after every filter change. A
 * successful search sorts the results, shows them, caches them in ClanService and collapses the
 * filter panel, and reopening the dialog shows that cached result. Clicking a clan dispatches
 * ShowClanDetailsSignal with its tag.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanSearchDialog : ADialog
    {
        [SerializeField]
        private ClanFilterWidget filterWidget;

        [SerializeField]
        [PrefabLink]
        private LabelButton searchButton;

        [SerializeField]
        private ClanListWidget clanListWidget;

        [SerializeField]
        [PrefabLink]
        private LabelButton footerButton;

        protected override void InitializeView()
        {
            base.InitializeView();
            searchButton.SetLabel(new LocalizedText("button_search_clanSearchDialog"));
            searchButton.AddListener(OnSearchClicked);
            filterWidget.OnFilterUpdated.AddListener(OnFilterUpdated);
            clanListWidget.OnClanClicked += OnClanClicked;
            footerButton.AddListener(RequestClose);

            // Filter defaults are applied here once, not in OnOpen, so values the player chose
            // stay in place when the dialog is reopened.
            filterWidget.ResetFilter();
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            OnFilterUpdated();
            clanListWidget.SetClans(GlobalContext.GetService<ClanService>().GetCachedSearchResult());
        }

        private void OnFilterUpdated()
        {
            var isValidFilter = GlobalContext.GetService<ClanService>().SearchHandler.IsValidFilter(GetFilter());
            searchButton.SetInteractable(isValidFilter);
        }

        private void OnSearchClicked()
        {
            GlobalContext.GetService<ClanService>().SearchHandler.SearchClans(GetFilter()).Then(clans =>
            {
                OnClansReceived(clans);
                filterWidget.Collapse();
            }).Catch(ex =>
            {
                // A NoInternetException ends the failure path silently; any other failure goes to
                // ErrorService with ErrorCodes.Default.
                if (ex is NoInternetException)
                    return;

                GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.Default, ex);
            });
        }

        private void OnClansReceived(List<Clan> clans)
        {
            // Sorts by ordinal name, then by member count, then by score, all ascending.
            // ClanListWidget.SetClans then sorts the same list again with its score-first order,
            // and that is the order the cache holds.
            clans.Sort(SortClans);
            clanListWidget.SetClans(clans);
            GlobalContext.GetService<ClanService>().SetCachedSearchResult(clans);
        }

        private int SortClans(Clan x, Clan y)
        {
            var result = string.CompareOrdinal(x.Name, y.Name);
            if (result == 0)
                result = x.MemberStorage.MemberCount.CompareTo(y.MemberStorage.MemberCount);

            if (result == 0)
                result = x.Score.CompareTo(y.Score);
            return result;
        }

        private void OnClanClicked(Clan clan)
        {
            GlobalContext.GetSignal<ShowClanDetailsSignal>().Dispatch(clan.Tag);
        }

        private ClanFilter GetFilter()
        {
            return filterWidget.GetFilter();
        }
    }
}
