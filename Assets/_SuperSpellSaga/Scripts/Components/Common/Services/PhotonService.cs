/*
 * A service type that adds no members of its own to IService.
 */
using GameUtilities.Communication.Services.api;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Components.Common.Services {
    public class PhotonService : IService { }
}
