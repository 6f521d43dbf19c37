/*
 * Applies one migration to GameOptions and returns a bool.
 */
using Assets._SuperSpellSaga.Scripts.Features.Options.Data;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Migration
{
    public interface IOptionMigration
    {
        bool Migrate(GameOptions options);
    }
}
