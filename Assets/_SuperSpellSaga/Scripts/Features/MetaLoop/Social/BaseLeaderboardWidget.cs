/*
 * Base list for leaderboards. It keeps the entry count and a loaded flag, which decide whether the
 * top-rank slots, separator and no-entries overlay show. It also offers helpers for sorting scores
 * and assigning ranks and rank deltas. It remembers the last entry clicked, since every created
 * renderer reports clicks to OnEntrySelected and loses that callback when released.
 */
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using GameUtilities.Communication;
using Registries = GameUtilities.Communication.Registries;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
	public class BaseLeaderboardWidget<T, U> : DynamicListWidget<T, U> where T : ALeaderboardCellData where U : BaseLeaderboardListCellRenderer<T>
	{
		[SerializeField]
		private GameObject loadingGameObject;

		[SerializeField]
		private GameObject noEntriesGameObject;

		[SerializeField]
		private GameObject topRankSeparator;

		[SerializeField]
		private GameObject listContainer;

		[SerializeField]
		protected U[] topRanks;

		private ALeaderboardCellData lastSelected;

		protected bool HasLoadedScores;

		protected int EntryCount;

		protected bool Visible
		{
			get
			{
				return HasLoadedScores && EntryCount > 0;
			}
		}

		public void ClearSelection()
		{
			lastSelected = null;
		}

		/// <summary>
		/// Only counts the list and refreshes the overlays and top slots here; the entries and
		/// rankDeltaScoring are not read. An empty list also triggers the network service's
		/// reachability call.
		/// </summary>
		public virtual void SetScores(List<ILeaderboardCellData> scoreList, RankDeltaScoring rankDeltaScoring)
		{
			EntryCount = scoreList.Count;
			if (EntryCount == 0)
			{
				Registries.impl.GlobalContext.GetService<NetworkService>().InternetReachable(true, false);
			}
			UpdateTopEntriesVisibility();
			UpdateNoEntriesOverlay();
			HasLoadedScores = true;
		}

		public ALeaderboardCellData GetLastSelected()
		{
			return lastSelected;
		}

		public void SetLoadingOverlay(bool visible)
		{
			loadingGameObject.SetActive(visible);
		}

		public void UpdateNoEntriesOverlay()
		{
			SetNoEntriesOverlay(EntryCount == 0);
		}

		public void SetNoEntriesOverlay(bool state)
		{
			noEntriesGameObject.SetActive(state);
			listContainer.SetActive(!state);
		}

		/// <summary>
		/// Skips the delta lookup when the score equals filterScore. With filterScore 0, a zero
		/// score gets delta 0 whatever its rank; the default -1 filters only scores of -1.
		/// </summary>
		protected void UpdateRankDelta(ILeaderboardCellData score, RankDeltaScoring rankDeltaScoring, int rank, int filterScore = -1)
		{
			int delta = 0;
			if (score.Score != filterScore)
			{
				delta = rankDeltaScoring.GetDelta(score.Tag, rank);
			}
			score.Rank = rank;
			score.RankDelta = delta;
		}

		protected void SortLocalScores(ref List<ILeaderboardCellData> scores)
		{
			// Builds a new list ordered from the highest score down and rebinds the caller's
			// variable. The old list object is left as it was, and equal scores keep their
			// previous order.
			scores = new List<ILeaderboardCellData>(scores.OrderByDescending((ILeaderboardCellData x) => x.Score));
		}

		/// <summary>
		/// Numbers entries by position, so tied scores still get distinct ranks: three entries from
		/// startRank 4 become 4, 5, 6.
		/// </summary>
		protected void UpdateRanks(List<ILeaderboardCellData> scores, int startRank = 1)
		{
			for (int i = 0; i < scores.Count; i++)
			{
				scores[i].Rank = i + startRank;
			}
		}

		protected virtual void UpdateTopEntriesVisibility()
		{
			if (topRankSeparator != null)
			{
				topRankSeparator.SetActive(Visible && EntryCount >= 3);
			}
			for (int i = 0; i < topRanks.Length; i++)
			{
				topRanks[i].gameObject.SetActive(Visible && EntryCount > i);
			}
		}

		protected virtual void OnEntrySelected(ALeaderboardCellData cell)
		{
			lastSelected = cell;
		}

		protected override void OnRendererReleased(U renderer)
		{
			base.OnRendererReleased(renderer);
			renderer.SetClickCallback(null);
		}

		protected override void OnRendererCreated(U renderer)
		{
			base.OnRendererCreated(renderer);
			renderer.SetClickCallback(OnEntrySelected);
		}
	}
}
