/*
 * Base for widgets that a result flow shows and hides in sequence. Each public Show or Hide stores
 * a callback, and the subclass reports completion later through OnShown or OnHidden. HideInstantly
 * drops the hide callback, so an instant hide never reports a pending Hide.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
	public abstract class ResultFlowWidget : AWidget
	{
		private Action shownCallback;
		private Action hiddenCallback;

		public void Show (Action finishedCallback)
		{
			shownCallback = finishedCallback;

			Show();
		}

		protected abstract void Show();

		public void Hide (Action finishedCallback)
		{
			hiddenCallback = finishedCallback;

			Hide();
		}

		protected abstract void Hide();

		public virtual void HideInstantly()
		{
			hiddenCallback = null;
		}

		public virtual void OnClicked()
		{
		}

		protected void OnShown()
		{
			shownCallback.TryInvoke();
		}

		protected void OnHidden()
		{
			hiddenCallback.TryInvoke();
		}
	}
}
