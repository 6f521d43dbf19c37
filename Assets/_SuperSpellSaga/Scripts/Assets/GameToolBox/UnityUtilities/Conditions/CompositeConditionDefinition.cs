/*
 * A condition asset that combines the listed condition assets with the And, Or or Xor composite
 * chosen in the inspector. The composite is built on the first evaluation, filled with the child
 * definitions and cached. Later evaluations go straight to the cache.
 */
using Assets.GameToolBox.GameUtilities.Conditions.impl;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.GameToolBox.UnityUtilities.Conditions
{
    [CreateAssetMenu(fileName = "Composite Condition", menuName = "GameToolBox/Conditions/Composite Condition")]
	public class CompositeConditionDefinition : ConditionDefinition
	{
		public enum ETypes
		{
			And,
			Or,
			Xor
		}

		[SerializeField]
		private List<ConditionDefinition> conditions;
		[SerializeField]
		private ETypes type;
		private ICondition runtimeCondition;




		/// <summary>
		/// Once the cache exists, later edits to the type or the list are ignored. The cache isn't
		/// serialized, so it is rebuilt after the asset reloads.
		/// </summary>
		public override bool IsFullfilled()
		{
			if(runtimeCondition == null)
			{
				var condition = GetCompositeCondition();
				foreach(var c in this.conditions)
				{
					condition.Conditions.Add(c);
				}
				runtimeCondition = condition;
			}
			return runtimeCondition.IsFullfilled();
		}

		private CompositeCondition GetCompositeCondition()
		{
            switch (this.type)
            {
                case ETypes.And:
                    return new AndCondition();
                case ETypes.Or:
                    return new OrCondition();
                case ETypes.Xor:
                    return new ExclusiveOrCondition();
                default:
                    return null;
            }
		}
	}
}
