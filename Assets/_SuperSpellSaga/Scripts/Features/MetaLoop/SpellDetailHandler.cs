/*
 * Base class for spell detail rows. It holds one widget, Dispose hands the widget back to the
 * caller, and Update is a no-op for subclasses to override.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class SpellDetailHandler
    {
        protected readonly SpellDetailsEntryWidget widget;

        public SpellDetailHandler(SpellDetailsEntryWidget widget)
        {
            this.widget = widget;
        }

        /// <summary>
        /// Returns the widget rather than destroying it. The caller takes it back from this
        /// handler.
        /// </summary>
        public SpellDetailsEntryWidget Dispose()
        {
            return widget;
        }

        public virtual void Update(int spellLevel, bool upgradeAvailable)
        {
        }
    }
}
