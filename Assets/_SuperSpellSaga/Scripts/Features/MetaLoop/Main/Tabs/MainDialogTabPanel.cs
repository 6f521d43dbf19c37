/*
 * Abstract base for the main dialog's tabs. It keeps the MainDialog passed to Setup and exposes
 * banderole and currency bar contexts that subclasses may override. Its state save/restore pair by
 * default saves null and restores nothing. Each visibility or focus change runs the base handler
 * first, then relays the change to TabEvents.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
	public abstract class MainDialogTabPanel : LocalizedTabPanel
	{
		public TabPanelEvents TabEvents = new TabPanelEvents();
		public abstract EMainDialogTabs TabType { get; }
		
		protected BanderoleContext banderole;
		public virtual BanderoleContext Banderole => banderole;
		
		protected CurrencyBarContext currencyBar = new CurrencyBarContext(true);
		public virtual CurrencyBarContext CurrencyBar => currencyBar;

		public MainDialog MainDialog { get; private set; }

		public virtual void Setup(MainDialog dialog)
		{
			MainDialog = dialog;
		}

		public virtual object SerializeState()
		{
			return null;
		}

		public virtual void RecoverState(object serializedState)
		{
		}

		protected override void SetupTabBarButton(TabBarButton button)
		{
			base.SetupTabBarButton(button);

			// The cast throws InvalidCastException unless this tab's button is a
			// BadgeTabBarButton.
			var badgeTabBarButton = (BadgeTabBarButton)TabBarButton;
			foreach (var badge in badgeTabBarButton.BadgeController.GetBadges())
			{
				badge.SetAnimated(true);
			}
		}

		protected override void OnBecomeVisible()
		{
			base.OnBecomeVisible();
			
			TabEvents.OnBecomeVisible();
		}

		protected override void OnBecomeInvisible()
		{
			base.OnBecomeInvisible();
			
			TabEvents.OnBecomeInvisible();
		}

		protected override void OnBecomeFocused()
		{
			base.OnBecomeFocused();
			
			TabEvents.OnFocused();
		}

		protected override void OnBecomeUnfocused()
		{
			base.OnBecomeUnfocused();
			
			TabEvents.OnUnfocused();
		}
	}
}
