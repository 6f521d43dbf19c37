/*
 * Contract for a named cheat that runs its effect when Execute is called.
 */
namespace Assets._SuperSpellSaga.Scripts.Cheats
{
    public interface ICheat
    {
        string Name { get; }
        void Execute();
    }
}
