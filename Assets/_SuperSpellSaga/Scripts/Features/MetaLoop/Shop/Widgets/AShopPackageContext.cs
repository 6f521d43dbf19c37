/*
 * Abstract ScriptableObject base for shop package context assets that implement
 * IShopPackageContext.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
	public abstract class AShopPackageContext : ScriptableObject, IShopPackageContext
	{
		
	}
}
