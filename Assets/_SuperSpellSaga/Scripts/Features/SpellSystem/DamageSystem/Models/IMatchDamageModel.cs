using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Models
{
    /// <summary>
    /// Models managing modifiers that modify damage.
    /// </summary>
    public interface IMatchDamageModel : IModel
    {
        /// <summary>
        /// Adds the specified modifier to the model, that from now on changes
        /// the damage of the given entity
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="modifier">The modifier.</param>
        void AddModifier( SuperSpellPlayer player, IDamageModifier modifier );

        /// <summary>
        /// Removes the specified modifier from the model.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="modifier">The modifier.</param>
        void RemoveModifier( SuperSpellPlayer player, IDamageModifier modifier );

        /// <summary>
        /// Adds the specified token effect to the model, that from now on changes the damage
        /// of the given entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="token">The effect.</param>
        void AddTokenEffect( SuperSpellPlayer player, ITokenEffect effect );

        /// <summary>
        /// Removes the specified token effect from the model, thus removing any damage modifications
        /// that the effect had on the given entity
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="token">The effect.</param>
        void RemoveTokenEffect( SuperSpellPlayer player, ITokenEffect effect );
        
        /// <summary>
        /// Stores the damage result from any cast.
        /// </summary>
        /// <param name="damageResult">The damage result.</param>
        void StoreDamageResult( DamageResult damageResult );
        
        /// <summary>
        /// Defines the given entity as immortal. Anchors are used to create unsubscription handles,
        /// while resolving immortality: imagine two clock tokens, and you cast a clock extending spell.
        /// This may or may not cause two add immortality calls - and two add immortality calls should be
        /// resolved as one immortal entity.
        /// </summary>
        /// <param name="player">The entity.</param>
        /// <param name="anchor">An anchor that serves as a unsubscription handle.</param>
        void AddImmortality( SuperSpellPlayer player, object anchor );

        /// <summary>
        /// Removes the immortality from the subscriber with the given anchor
        /// </summary>
        /// <param name="player">The entity.</param>
        /// <param name="anchor">The anchor that identifies a subscriber.</param>
        void RemoveImmortality( SuperSpellPlayer player, object anchor );

        /// <summary>
        /// Determines whether the given entity is immortal.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns><c>true</c> if the entity is immortal; otherwise, <c>false</c>.</returns>
        bool IsPlayerImmortal( SuperSpellPlayer player );
        
        /// <summary>
        /// Gets the latest damage result of this player. Can be constrained, to only fetch
        /// results that include received damage e.g. true mirror swap.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <param name="requiresReceivedDamage">if set to <c>true</c> [requires received damage].</param>
        /// <returns>the latest damage result.</returns>
        DamageResult GetLatestDamageResult( SuperSpellPlayer player, bool requiresReceivedDamage );
        /// <summary>
        /// This overload adds a category filter to the search for the latest result for a player.
        /// </summary>
        DamageResult GetLatestDamageResult( SuperSpellPlayer player, SpellCategoryDefinition category, bool requiresReceivedDamage );

        /// <summary>
        /// Gets the latest damage result with no filter for players.
        /// </summary>
        /// <param name="requiresReceivedDamage">if set to <c>true</c> [requires received damage].</param>
        /// <returns>the latest damage result.</returns>
        DamageResult GetLatestDamageResult( bool requiresReceivedDamage );
    }
}
