/*
 * Gives typed access to a shop package's contexts and defines the type contexts for
 * definition-backed and promo packages. The extension methods use as-casts, so asking for the
 * wrong context type returns null instead of throwing. HasContext is false for a null context.
 */
using Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
  public static class IShopPackageExtensions
  {
    public static T GetContext<T>( this IShopPackage package )
      where T : class, IShopPackageContext
    {
      return package.Context as T;
    }

    public static bool HasContext<T>( this IShopPackage package )
      where T : IShopPackageContext
    {
      return package.Context is T;
    }

    public static T GetType<T>( this IShopPackage package )
      where T : class, IShopPackageTypeContext
    {
      return package.TypeContext as T;
    }
  }

  /// <summary>
  /// Takes its type at construction, so one class serves several package types keyed by definition
  /// id. Id is the id as text, so 42 gives "42".
  /// </summary>
  public class IdTypeContext : IShopPackageTypeContext
  {
    public readonly int DefinitionId;
    public EShopPackageType Type { get; }
    public string Id { get; }

    public IdTypeContext( EShopPackageType type, int definitionId )
    {
      Type = type;
      DefinitionId = definitionId;
      Id = definitionId.ToString();
    }
  }

  public class PromoTypeContext : IShopPackageTypeContext
  {
    public readonly SpecialOfferEvent Event;
    public EShopPackageType Type => EShopPackageType.Promo;
    /// <summary>
    /// Id is read from the event on every access.
    /// </summary>
    public string Id => Event.EventId;

    public PromoTypeContext( SpecialOfferEvent @event ) { Event = @event; }
  }

  /// <summary>
  /// What kind of shop package this is and the id it is known by within that kind.
  /// </summary>
  public interface IShopPackageTypeContext
  {
    EShopPackageType Type { get; }
    string Id { get; }
  }
}
