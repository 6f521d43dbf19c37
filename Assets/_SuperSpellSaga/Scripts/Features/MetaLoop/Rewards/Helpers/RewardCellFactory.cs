/*
 * Maps reward types to cell prefabs set up in the inspector and spawns cells from them. Awake
 * turns the serialized entry array into a dictionary, so SupportsReward and CreateCell only work
 * after Awake has run.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityEngine;
using UnityEngine.Serialization;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers
{
    public class RewardCellFactory : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs lets data saved under the old field name "rendererLookUp" still
        /// load into this array.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("rendererLookUp")]
        private Entry[] rendererPrefabs;

        private Dictionary<ERewardType, RewardCell> rendererLookUp;

        private void Awake()
        {
            this.rendererLookUp = new Dictionary<ERewardType, RewardCell>(ERewardTypeComparer.Instance);

            // Dictionary.Add throws on a repeated reward type, so each type may appear only once
            // in the array.
            foreach (var renderer in this.rendererPrefabs)
            {
                this.rendererLookUp.Add(renderer.RewardType, renderer.Renderer);
            }
        }

        public bool SupportsReward(ERewardType rewardType)
        {
            return this.rendererLookUp.ContainsKey(rewardType);
        }

        public RewardCell CreateCell (ERewardType rewardType)
        {
            RewardCell result;
            // Returns a new instance of the prefab, or null for a type with no entry.
            return this.rendererLookUp.TryGetValue(rewardType, out result) ? Instantiate(result) : null;
        }

        [System.Serializable]
        private class Entry
        {
            public ERewardType RewardType;
            public RewardCell Renderer;
        }
    }
}
