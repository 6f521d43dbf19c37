/*
 * Empty MonoBehaviour component that declares no fields or behaviour of its own.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Components
{
    public class MatchArena : MonoBehaviour
    {

    }
}
