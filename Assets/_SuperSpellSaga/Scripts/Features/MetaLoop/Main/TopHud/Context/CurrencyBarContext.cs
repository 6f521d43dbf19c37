/*
 * Holds immutable settings for the currency bar: a nullable visibility flag, a dim flag and an
 * auto-hide value. Dimmed builds a new instance on each access, with visibility null and dimming
 * on.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context
{
    public class CurrencyBarContext
    {
        public static CurrencyBarContext Dimmed =>
            new CurrencyBarContext(isVisible: null, isDimmed: true);

        public bool? IsVisible { get; }

        public bool IsDimmed { get; }

        public float AutoHide { get; }

        public CurrencyBarContext(bool? isVisible = true, bool isDimmed = false, float autoHide = 0)
        {
            IsVisible = isVisible;
            IsDimmed = isDimmed;
            AutoHide = autoHide;
        }
    }
}
