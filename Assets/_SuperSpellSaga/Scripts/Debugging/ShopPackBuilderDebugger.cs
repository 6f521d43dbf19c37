/*
 * Builds a preview of a shop pack in the scene from inspector data, using buttons exposed to the
 * editor. Each button turns one serialized pack block into a shop package context. It wraps that
 * context in a ShopPackage with the cost, description and state from the Package block, then hands
 * it to builder together with a new PackPrefab instance under this transform. The definition
 * button instead takes cost, description and context from the assigned ShopPackageDefinition, and
 * only the state from the Package block. Every build clears this transform's children first, so at
 * most one preview exists at a time.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Debugging
{
	public class ShopPackBuilderDebugger : MonoBehaviour
	{
		/// <summary>
		/// Settings shared by the builds. Cost and Desc are used by the context-based builds, and
		/// BuildState copies the timer, stack and lock values into each ShopPackageState.
		/// </summary>
		[System.Serializable]
		private class Package
		{
			public ShopPackageCost Cost;

			public ShopPackageDescription Desc;

			public int Cooldown;

			public int LifeTime;

			public bool IsLocked;

			/// <summary>
			/// BuildState writes this straight into PurchaseCount.Value, so the -1 default reaches
			/// the state unchanged.
			/// </summary>
			public int StackSize = -1;
		}

		[System.Serializable]
		private class CurrencyPack
		{
			public CurrencyDefinition Currency;

			public int BunchSize;

			public int Amount;

			/// <summary>
			/// Creates a new runtime ScriptableObject on every call rather than loading or saving
			/// an asset; the other CreateInstance-based packs behave the same way.
			/// </summary>
			public CurrencyShopPackageContext Create()
			{
				CurrencyShopPackageContext context = ScriptableObject.CreateInstance<CurrencyShopPackageContext>();
				context.Currency = Currency;
				context.BunchSize = BunchSize;
				context.Amount = Amount;
				return context;
			}
		}

		[System.Serializable]
		private class KeyPack
		{
			public CharacterDefinition Hero;

			public int Amount;

			public KeyShopPackageContext Create()
			{
				KeyShopPackageContext context = ScriptableObject.CreateInstance<KeyShopPackageContext>();
				context.Hero = Hero;
				context.Amount = Amount;
				return context;
			}
		}

		[System.Serializable]
		private class SkinPack
		{
			public CharacterDefinition Hero;

			public SkinDefinition Skin;

			public int Amount;

			public SkinFragmentShopPackageContext Create()
			{
				SkinFragmentShopPackageContext context = ScriptableObject.CreateInstance<SkinFragmentShopPackageContext>();
				context.Hero = Hero;
				context.Skin = Skin;
				context.Amount = Amount;
				return context;
			}
		}

		[System.Serializable]
		private class SpellPointPack
		{
			public CharacterDefinition Hero;

			public SpellDefinition Spell;

			public int Amount;

			public SpellpointShopPackageContext Create()
			{
				SpellpointShopPackageContext context = ScriptableObject.CreateInstance<SpellpointShopPackageContext>();
				context.Character = Hero;
				context.Spell = Spell;
				context.SpellPoints = Amount;
				return context;
			}
		}

		[System.Serializable]
		private class SpellbookPack
		{
			public ESpellbookType Type;

			public bool HasUnlock;

			public CharacterDefinition Hero;

			public ManaDefinition Mana;

			public int SoftCurrency;

			/// <summary>
			/// Both arrays are passed as they are to WithMinPoints and WithMaxPoints, and each
			/// holds four entries by default.
			/// </summary>
			public int[] MinPoints = new int[] { 1, 2, 3, 4 };

			public int[] MaxPoints = new int[] { 10, 20, 30, 40 };

			public SpellbookShopPackageContext Create()
			{
				// Unlike the other packs, the spellbook context comes from its Builder rather than
				// from ScriptableObject.CreateInstance.
				return new SpellbookShopPackageContext.Builder().WithType(Type).WithHero(Hero).WithMana(Mana).WithUnlocks(HasUnlock).WithSoftCurrency(SoftCurrency).WithMinPoints(MinPoints).WithMaxPoints(MaxPoints).Build();
			}
		}

		/// <summary>
		/// Build dereferences both builder and PackPrefab, so both must be assigned before any
		/// button is used.
		/// </summary>
		public ShopPackElementBuilder builder;

		public ShopPackElement PackPrefab;

		public ShopPackageDefinition Definition;

		[SerializeField]
		private Package pack;

		[SerializeField]
		private CurrencyPack currency;

		[SerializeField]
		private KeyPack keys;

		[SerializeField]
		private SkinPack skin;

		[SerializeField]
		private SpellbookPack spellbook;

		[SerializeField]
		private SpellPointPack spellPoints;

		/// <summary>
		/// Needs Definition assigned. pack.Cost and pack.Desc are not used here; only the Package
		/// block's timers, stack size and lock flag reach the package, through BuildState. The cast
		/// selects the IShopPackage overload of Build.
		/// </summary>
		[ExposeToEditor]
		private void BuildDefinition()
		{
			Build((IShopPackage)new ShopPackage(new SimpleTypeContext("dummy", EShopPackageType.Package), Definition.Cost, Definition.Description, Definition.Context, BuildState()));
		}

		[ExposeToEditor]
		private void BuildCurrency()
		{
			Build(currency.Create());
		}

		[ExposeToEditor]
		private void BuildKeyPack()
		{
			Build(keys.Create());
		}

		[ExposeToEditor]
		private void BuildSkinPack()
		{
			Build(skin.Create());
		}

		[ExposeToEditor]
		private void BuildSpellbook()
		{
			Build(spellbook.Create());
		}

		[ExposeToEditor]
		private void BuildSpellPointPack()
		{
			Build(spellPoints.Create());
		}

		/// <summary>
		/// Constructs the state with the fifth argument true only when LifeTime is above 0, then
		/// sets the timers, purchase count and lock flag. Example: LifeTime 0 and Cooldown 30 pass
		/// false, set the lifetime timer to 0 and set the cooldown timer to 30 seconds.
		/// </summary>
		private ShopPackageState BuildState()
		{
			ShopPackageState shopPackageState = new ShopPackageState(null, null, null, null, pack.LifeTime > 0, null);
			shopPackageState.LifeTimer.SetSecondsLeft(pack.LifeTime);
			shopPackageState.CooldownTimer.SetSecondsLeft(pack.Cooldown);
			shopPackageState.PurchaseCount.Value = pack.StackSize;
			shopPackageState.IsLocked.Value = pack.IsLocked;
			return shopPackageState;
		}

		private void Build(IShopPackageContext context)
		{
			// The type context is a fixed "dummy" Package entry, the same one BuildDefinition
			// uses.
			ShopPackage package = new ShopPackage(new SimpleTypeContext("dummy", EShopPackageType.Package), pack.Cost, pack.Desc, context, BuildState());
			Build((IShopPackage)package);
		}

		private void Build(IShopPackage package)
		{
			// Removes the previous preview first, so repeated clicks do not pile up elements under
			// this transform.
			base.transform.DestroyChildren();
			ShopPackElement shopPackElement = Object.Instantiate(PackPrefab, base.transform);
			builder.Build(package, shopPackElement);
		}
	}
}
