/*
 * Declares an empty MonoBehaviour that can be attached to a GameObject but defines no fields,
 * callbacks or behaviour.
 */
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Services;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating
{
    public class ObserverDebugger : MonoBehaviour
    {
    }
}
