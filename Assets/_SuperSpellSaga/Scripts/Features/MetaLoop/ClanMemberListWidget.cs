/*
 * Ranks clan members and displays them, with the leading members in fixed top-rank renderers and
 * the rest in a scrolling dynamic list. SetMembers wraps each member in cell data and sorts by
 * score, then level, then name. It numbers the members from 1, fills topRanks from the front of
 * the sorted list and passes what is left to SetEntries. A click on either kind of renderer goes
 * through OnSelected to the callback given to SetSelectCallback.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Data;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanMemberListWidget : DynamicListWidget<ClanMemberCellData, ClanMemberCellRenderer>
    {
        /// <summary>
        /// Fixed renderers for the highest ranks, filled in list order; their count decides how
        /// many members never reach the scrolling list.
        /// </summary>
        [SerializeField] private List<ClanMemberCellRenderer> topRanks;

        private Action<ClanMember> selectCallback;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // These renderers get their click callback once here, while list renderers get it in
            // OnRendererCreated.
            foreach (ClanMemberCellRenderer topRank in topRanks)
            {
                topRank.SetClickCallback(OnSelected);
            }
        }

        public void SetSelectCallback(Action<ClanMember> callback)
        {
            selectCallback = callback;
        }

        public void SetMembers(List<ClanMember> members)
        {
            var cellDataList = new List<ClanMemberCellData>();
            foreach (ClanMember member in members)
            {
                cellDataList.Add(new ClanMemberCellData { ClanMember = member });
            }

            // Ranks are assigned after sorting, so MemberRank matches display order. Example:
            // scores 80 (level 3), 80 (level 5) and 50 give the level-5 member rank 1, the level-3
            // member rank 2 and the 50-score member rank 3.
            cellDataList.Sort(SortMembers);
            for (int i = 0; i < cellDataList.Count; i++)
            {
                int clanRank = i + 1;
                cellDataList[i].MemberRank = clanRank;
            }

            // Each top slot takes the current head of the list and removes it. With 3 slots and 5
            // members, ranks 1–3 fill the slots and ranks 4–5 go to the scroll list. With 2
            // members, the third slot has its data released and is hidden.
            for (int i = 0; i < topRanks.Count; i++)
            {
                ClanMemberCellRenderer renderer = topRanks[i];
                if (cellDataList.Count > 0)
                {
                    renderer.SetData(cellDataList[0]);
                    cellDataList.RemoveAt(0);
                    renderer.gameObject.SetActive(true);
                }
                else
                {
                    renderer.ReleaseData();
                    renderer.gameObject.SetActive(false);
                }
            }

            SetEntries(cellDataList);

            // Jumps the scroller instantly to normalized position (1, 1) after every refresh.
            Scroller.ScrollToPosition(Vector2.one, ScrollParams.Instant());
        }

        /// <summary>
        /// Returns a negative value when x should come first: higher score first, then higher
        /// level, then ordinal (culture-independent, case-sensitive) name order, so members with
        /// equal score and level still get a fixed order.
        /// </summary>
        private int SortMembers(ClanMemberCellData x, ClanMemberCellData y)
        {
            int xValue    = x.ClanMember.Score.Score.Value;
            int yValue    = y.ClanMember.Score.Score.Value;
            int ranking   = yValue.CompareTo(xValue);
            if (ranking == 0)
            {
                // Tie breaker : level
                ranking = y.ClanMember.Level.CompareTo(x.ClanMember.Level);
            }
            if (ranking == 0)
            {
                // Tie breaker : name
                ranking = String.Compare(x.ClanMember.Name, y.ClanMember.Name, StringComparison.Ordinal);
            }

            return ranking;
        }

        protected override void OnRendererCreated(ClanMemberCellRenderer renderer)
        {
            base.OnRendererCreated(renderer);
            renderer.SetClickCallback(OnSelected);
        }

        /// <summary>
        /// Clearing the callback means a released renderer no longer forwards clicks to this
        /// widget.
        /// </summary>
        protected override void OnRendererReleased(ClanMemberCellRenderer renderer)
        {
            base.OnRendererReleased(renderer);
            renderer.SetClickCallback(null);
        }

        /// <summary>
        /// The single path for clicks from both the top-rank slots and the list renderers.
        /// </summary>
        private void OnSelected(ClanMember member)
        {
            selectCallback.TryInvoke(member);
        }
    }
}
