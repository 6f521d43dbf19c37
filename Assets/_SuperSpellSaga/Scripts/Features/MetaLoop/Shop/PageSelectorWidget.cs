/*
 * Keeps a current page index and a page count, and the cycle button advances the page, wrapping to
 * 0 after the last one. Only real page changes fire OnPageChanged, and the button is interactable
 * only when there is more than one page.
 */
using System;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
	public class PageSelectorWidget : AWidget
	{
		[SerializeField] private BaseButton cycleButton;

		private int currentPage;
		private int totalPages;

		public event Action<int> OnPageChanged;

		bool IsActive => totalPages > 1;

		protected override void InitializeWidget()
		{
			base.InitializeWidget();
			cycleButton.AddListener(CyclePage);

			currentPage = 0;
			totalPages = 1;
		}

		protected override void DestroyWidget()
		{
			cycleButton.RemoveListener(CyclePage);
			base.DestroyWidget();
		}

		public void SetPageCount(int pages)
		{
			totalPages = pages;
			cycleButton.SetInteractable(IsActive);

			// If the count shrinks below the current page, the page resets to 0; for example,
			// being on page 2 when the count becomes 2.
			if(currentPage >= totalPages)
				SetCurrentPage(0);
		}

		public void SetCurrentPage(int page)
		{
			if (currentPage != page)
			{
				currentPage = page;
				OnPageChanged.TryInvoke(page);
			}
		}

		void CyclePage()
		{
			if (!IsActive)
			{
				return;
			}
			var page = currentPage + 1;
			if (page >= totalPages)
			{
				page = 0;
			}
			SetCurrentPage(page);
		}
	}
}
