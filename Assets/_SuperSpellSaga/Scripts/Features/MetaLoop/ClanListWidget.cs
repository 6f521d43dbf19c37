/*
 * Shows clans as ClanCellRenderer cells in the order given by SortClans, and raises OnClanClicked
 * with the clan whose cell was tapped. The click callback is attached when a renderer is created
 * and cleared when it is released.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanListWidget : DynamicListWidget<Clan, ClanCellRenderer>
    {
        public event Action<Clan> OnClanClicked;
        
        public void SetClans(List<Clan> clans)
        {
            // Sorts the caller's list in place before passing it to SetEntries.
            clans.Sort(SortClans);
            SetEntries(clans);
        }

        protected override void OnRendererCreated(ClanCellRenderer renderer)
        {
            base.OnRendererCreated(renderer);
            renderer.SetClickCallback(OnRendererClicked);
        }

        protected override void OnRendererReleased(ClanCellRenderer renderer)
        {
            base.OnRendererReleased(renderer);
            renderer.SetClickCallback(null);
        }

        private void OnRendererClicked(Clan clan)
        {
            OnClanClicked.TryInvoke(clan);
        }

        private int SortClans(Clan x, Clan y)
        {
            // Highest score first, then most members, then name in ordinal order. For example, two
            // clans at 500 points with 10 and 12 members list the 12-member clan first.
            var result = y.Score.CompareTo(x.Score);
            if (result == 0)
                result = y.MemberStorage.MemberCount.CompareTo(x.MemberStorage.MemberCount);
            if (result == 0)
                result = string.Compare(x.Name, y.Name, StringComparison.Ordinal);
            
            return result;
        }
    }
}
