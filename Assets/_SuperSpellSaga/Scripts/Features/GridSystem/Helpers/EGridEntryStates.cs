/*
 * States of a grid entry from idle through selection and cast to destroyed.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers
{
    public enum EGridEntryStates
    {
        Idle,
        Candiate,
        Select,
        Cast,
        Destroyed
    }
}
