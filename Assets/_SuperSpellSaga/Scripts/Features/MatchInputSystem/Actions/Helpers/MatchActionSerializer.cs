/*
 * Builds the polymorphic serializer for match input actions by registering each concrete action
 * class with a numeric type code and its own nested serializer.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using UnityUtilities.Persistence.Serializers.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.Helpers
{
    public class MatchActionSerializer : ComplexTypeSerializer< IAction >
    {
        #region Constructors
        public MatchActionSerializer()
        {
            // Each code must stay unique and match between the writing and reading sides, so that
            // a stored code resolves to the same action class.
            RegisterType< SelectEntryAction >( 101, new SelectEntryAction.Serializer() );
            RegisterType< DeselectEntryAction >( 102, new DeselectEntryAction.Serializer() );
            RegisterType< LockInSelectionAction >( 103, new LockInSelectionAction.Serializer() );
        }
        #endregion
    }
}
