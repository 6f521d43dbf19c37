/*
 * Condition asset that passes only when the map progress service reports the configured area id as
 * unlocked, asking the globally registered service again on every check so it follows progress at
 * runtime.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets.GameToolBox.UnityUtilities.Conditions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Conditions
{
    [CreateAssetMenu(fileName = "Condition_AreaUnlocked", menuName = "SuperSpellSaga/Meta/Conditions/Area unlocked")]
    public class AreaUnlockedCondition : ConditionDefinition
    {
        [SerializeField]
        private int areaId;

        public override bool IsFullfilled()
        {
            return GlobalContext.GetService<MapProgressService>().HasUnlockedArea(areaId);
        }
    }
}
