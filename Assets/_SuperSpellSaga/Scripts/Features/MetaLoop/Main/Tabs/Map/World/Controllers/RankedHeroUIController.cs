/*
 * Gives a ranked hero its pooled map widget under the same visible-or-referenced rule as the boss
 * controller, refreshing score and rank on every Show; world state is ignored.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
	public class RankedHeroUIController: ISliceContentController
	{
		private readonly MapRankedHeroComponent heroComponent;
		private readonly AreaWorldWidgetFactory factory;
		private Widgets.MapRankedHeroWidget widget;
		private bool isVisible;

		public RankedHeroUIController(MapRankedHeroComponent heroComponent, AreaWorldWidgetFactory factory)
		{
			this.heroComponent = heroComponent;
			this.factory = factory;
			this.isVisible = false;
			// A widget is taken up front, so one exists before the first SetVisible; a later Hide
			// with no reference and no visibility returns it to the pool.
			this.widget = factory.GetRankedHeroWidget(heroComponent.transform.position);
			heroComponent.WidgetAccessor = new Helpers.ReferenceAccessor<Widgets.MapRankedHeroWidget>(this.Show, this.Hide);
		}

		private Widgets.MapRankedHeroWidget Show()
		{
			if(widget == null)
			{
				widget = factory.GetRankedHeroWidget(heroComponent.transform.position);
			}
			widget.SetHeroScore(heroComponent.Score, heroComponent.Rank);
			widget.Show();
			return widget;
		}

		public void SetState(AreaWorldState state)
		{
			// do nothing
		}

		public void SetVisible(bool isVisible)
		{
			this.isVisible = isVisible;
			if(isVisible)
			{
				Show();
			}
			else
			{
				Hide();
			}
		}
		private void Hide()
		{
			if(widget != null && isVisible == false && heroComponent.WidgetAccessor.IsReferenced == false)
			{
				factory.Release(widget);
				// Nulling the field lets the next Show fetch a fresh widget from the factory.
				widget = null;
			}
		}
	}
}
