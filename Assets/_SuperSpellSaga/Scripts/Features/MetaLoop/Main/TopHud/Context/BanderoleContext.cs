using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context
{
    /// <summary>
    /// Context for a changed top hud banderole.
    /// </summary>
    public class BanderoleContext
    {
        /// <summary>Gets a dimmed banderole context.</summary>
        public static BanderoleContext Dimmed =>
            new BanderoleContext(isDimmed: true);

        /// <summary>Gets the title text of the new banderole.</summary>
        public ILocalizedText Title { get; }

        /// <summary>
        /// Gets the area definition for the given banderole.
        /// </summary>
        public AreaDefinition Area { get; }

        /// <summary>
        /// Gets whether the new banderole should be dimmed or not.
        /// </summary>
        public bool IsDimmed { get; }

        /// <summary>
        /// Gets whether the new banderole should hide in safe areas.
        /// </summary>
        public bool HideInSafeArea { get; }

        /// <summary>
        /// Gets whether this context contains banderole information.
        /// </summary>
        public bool HasValue => Title != null || Area != null;

        /// <summary>
        /// Initialize the banderole context with a dimmed state.
        /// </summary>
        /// <param name="isDimmed">Whether the banderole is dimmed.</param>
        public BanderoleContext(bool isDimmed)
        {
            Title = null;
            Area = null;
            IsDimmed = isDimmed;
            // Title and dim-only banners hide in safe areas; only area banners stay visible there.
            HideInSafeArea = true;
        }

        /// <summary>
        /// Initialize the banderole context with a title.
        /// </summary>
        /// <param name="titleKey">The localization key of the title.</param>
        public BanderoleContext(string titleKey)
        {
            // A null or empty key yields no title, making HasValue false for this context.
            Title = string.IsNullOrEmpty(titleKey)
                ? null
                : new LocalizedText(titleKey);
            Area = null;
            IsDimmed = false;
            HideInSafeArea = true;
        }

        /// <summary>
        /// Initialize the banderole context with area information.
        /// </summary>
        /// <param name="area">The area definition to show.</param>
        public BanderoleContext(AreaDefinition area)
        {
            Area = area;
            Title = null;
            IsDimmed = false;
            HideInSafeArea = false;
        }

        /// <summary>
        /// Equality compares only Title and Area by reference; dim and safe-area flags are ignored,
        /// and two separately built titles with the same key are unequal. GetHashCode is not
        /// overridden, so do not use this type as a hash key.
        /// </summary>
        public override bool Equals(object obj)
        {
            BanderoleContext other = obj as BanderoleContext;

            if (other == null)
            {
                return false;
            }

            return this.Title == other.Title && this.Area == other.Area;
        }
    }
}
