/*
 * Holds at most one active spell per player, with key equality decided by
 * SuperSpellPlayerComparer. Setting null removes the player's entry, and a lookup for an absent
 * player returns null, so HasActiveSpellEffect is a null check on GetActiveEffect.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models {

    public class ActiveSpellEffectModel:IActiveSpellEffectModel {
        private readonly Dictionary<SuperSpellPlayer, ActiveSpell> activeSpellEffects;

        public ActiveSpellEffectModel() {
            activeSpellEffects = new Dictionary<SuperSpellPlayer, ActiveSpell>(SuperSpellPlayerComparer.Instance);
        }

        public bool HasActiveSpellEffect( SuperSpellPlayer player ) {
            return GetActiveEffect(player) != null;
        }

        public ActiveSpell GetActiveEffect( SuperSpellPlayer player ) {
            ActiveSpell activeSpell;
            // TryGetValue leaves activeSpell null when the player has no entry.
            activeSpellEffects.TryGetValue(player, out activeSpell);
            
            return activeSpell;
        }

        public IEnumerable<ActiveSpell> GetActiveSpellEffects() {
            foreach(ActiveSpell activeSpell in activeSpellEffects.Values) {
                // Null values are skipped, so callers only receive real active spells.
                if( activeSpell == null ) {
                    continue;
                }
                yield return activeSpell;
            }
        }

        public void SetActiveEffect( SuperSpellPlayer player, ActiveSpell activeEffect ) {
            if( activeEffect == null ) {
                activeSpellEffects.Remove(player);
                return;
            }
            
            // Replaces any active spell the player already had.
            activeSpellEffects[player] = activeEffect;
        }
    }

}
