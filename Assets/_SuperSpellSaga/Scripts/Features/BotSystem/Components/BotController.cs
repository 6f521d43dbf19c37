/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Components
{
    public class BotController : MonoBehaviour {
    }
}
