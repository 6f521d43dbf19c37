/*
 * Header widget that fires a shake trigger on all its animators whenever the shop tab panel
 * changes tab while the panel is focused. The tab listener is added in Start and removed when the
 * widget is destroyed.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Header
{
	public class ShopHeaderWidget : AWidget
	{
		[SerializeField] private Animator[] animators;
		[SerializeField] private ShopTabPanel tabPanel;

		protected override void Start()
		{
			base.Start();
			tabPanel.TabView.OnTabChanged.AddListener(OnTabChanged);
		}

		void OnTabChanged(int tabIndex)
		{
			if (tabPanel.IsFocused)
			{
				PlayShowAnimation();
			}
		}

		void PlayShowAnimation()
		{
			foreach (var animator in animators)
			{
				animator.SetTrigger(AnimatorParams.FocusTrigger);
			}
		}

		protected override void DestroyWidget()
		{
			base.DestroyWidget();
			// Skips removing the listener when the panel or its tab view is missing.
			if (tabPanel?.TabView)
			{
				tabPanel.TabView.OnTabChanged.RemoveListener(OnTabChanged);
			}
		}

		private static class AnimatorParams
		{
			public static readonly int FocusTrigger = Animator.StringToHash("Shake");
		}
	}
}
