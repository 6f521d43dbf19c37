/*
 * Model telling whether the application is in the background.
 */
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Services
{
    public interface IApplicationState : IModel
    {
        bool IsInBackground { get; }
    }
}
