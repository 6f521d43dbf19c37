/*
 * Tab panel whose tab bar button gets the serialized icon and a localized title built from
 * titleKey, after the base button setup.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
	public class LocalizedTabPanel : TabPanel
	{
		[SerializeField]
		private string titleKey;

		[SerializeField]
		private Sprite icon;

		protected override void SetupTabBarButton(TabBarButton button)
		{
			base.SetupTabBarButton(button);
			button.Setup(new LocalizedText(titleKey), icon);
		}
	}
}
