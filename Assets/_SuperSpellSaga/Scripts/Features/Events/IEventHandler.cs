/*
 * Runs logic for a given event at its start and at its end.
 */
using Assets._SuperSpellSaga.Scripts.Features.Events;

namespace Assets._SuperSpellSaga.Scripts.Features.Events
{
    public interface IEventHandler
    {
        void ExecuteStart(GalbezoEvent galbezoEvent);
        void ExecuteEnd  (GalbezoEvent galbezoEvent);
    }
}
