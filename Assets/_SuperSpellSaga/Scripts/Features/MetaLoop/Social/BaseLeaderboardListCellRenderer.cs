/*
 * Displays one leaderboard row with its name, score, rank and rank change, using odd/even and
 * own-entry variants chosen from the data. Clicks hand the row's data to a callback that the
 * owning list assigns through SetClickCallback.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
	public class BaseLeaderboardListCellRenderer<T> : DynamicCellRenderer<T> where T : ALeaderboardCellData
	{
		[SerializeField]
		private LocalizedTextComponent nameTxt;

		[SerializeField]
		private LocalizedTextComponent rankTxt;

		[SerializeField]
		private LocalizedTextComponent scoreTxt;

		[SerializeField]
		private RankDeltaWidget rankDeltaWidget;

		[SerializeField]
		private Button button;

		[SerializeField]
		private GameObject ownDataVisuals;

		[SerializeField]
		private GameObject oddRankVisuals;

		[SerializeField]
		private GameObject evenRankVisuals;

		/// <summary>
		/// Set by the owning list when the renderer is created and cleared when it is released;
		/// OnClicked passes the bound data to it.
		/// </summary>
		private Action<T> clickCallback;

		protected override void InitializeWidget()
		{
			base.InitializeWidget();
			button.onClick.AddListener(OnClicked);
		}

		protected virtual void OnClicked()
		{
			clickCallback.TryInvoke(data);
		}

		protected override void OnDataUpdated()
		{
			base.OnDataUpdated();
			UpdateVariant(data.Rank);
			nameTxt.SetText(new FixedLocalizedText(data.Name));
			scoreTxt.SetText(new LocalizedNumber(data.Score, false));
			rankTxt.SetText(new LocalizedNumber(data.Rank, false));
			rankDeltaWidget.SetRankDelta(data.RankDelta);
		}

		public void SetClickCallback(Action<T> callback)
		{
			clickCallback = callback;
		}

		/// <summary>
		/// When both odd and even objects are set, exactly one of them is active: rank 4 gives
		/// even, rank 7 gives odd. The own-entry highlight follows data.IsSelf rather than the
		/// rank.
		/// </summary>
		private void UpdateVariant(int rank)
		{
			if (evenRankVisuals != null)
			{
				evenRankVisuals.SetActive(rank % 2 == 0);
			}
			if (oddRankVisuals != null)
			{
				oddRankVisuals.SetActive(rank % 2 != 0);
			}
			if (ownDataVisuals != null)
			{
				ownDataVisuals.SetActive(data.IsSelf);
			}
		}
	}
}
