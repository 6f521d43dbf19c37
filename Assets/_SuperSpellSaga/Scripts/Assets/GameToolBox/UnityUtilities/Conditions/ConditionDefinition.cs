/*
 * An abstract ScriptableObject condition whose subclasses define IsFullfilled.
 */
using UnityEngine;
using Assets.GameToolBox.GameUtilities.Conditions.api;

namespace Assets.GameToolBox.UnityUtilities.Conditions
{
	public abstract class ConditionDefinition : ScriptableObject, ICondition
	{
		public abstract bool IsFullfilled();
	}
}
