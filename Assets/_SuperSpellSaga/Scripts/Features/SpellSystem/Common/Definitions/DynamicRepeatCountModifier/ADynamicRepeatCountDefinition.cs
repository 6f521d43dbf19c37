/*
 * Base asset type whose subclasses turn a spell cast into an integer repeat-count modifier.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.DynamicRepeatCountModifier
{
    public abstract class ADynamicRepeatCountDefinition : ScriptableObject
    {
        public abstract int GetRepeatCountModifier(SpellSystem.VOs.SpellCastVO castVo);
    }
}
