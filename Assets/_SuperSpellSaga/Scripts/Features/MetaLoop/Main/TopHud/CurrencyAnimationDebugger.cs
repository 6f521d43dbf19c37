/*
 * Editor-exposed test hooks for the top hud. Two of them toggle currency auto-update with this
 * component as the source. The third builds a currency flow from the serialized entries and
 * dispatches it as a collection animation signal.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud
{
    public class CurrencyAnimationDebugger : MonoBehaviour
    {
        [SerializeField]
        private List<Entry> entries;
        public Transform spawnAnchor;

        [ExposeToEditor]
        private void EnableAutoUpdate()
        {
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true);
        }

        [ExposeToEditor]
        private void DisableAutoUpdate()
        {
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, false);
        }

        [ExposeToEditor]
        private void SpawnCurrency()
        {
            // The flow starts at spawnAnchor's position, or at the world origin when no anchor is
            // set.
            CurrencyAnimationData data = CurrencyAnimationData.CreateFlow(spawnAnchor?.position ?? Vector3.zero);

            // Entries are added in list order; an empty list dispatches a flow with nothing added.
            foreach (Entry entry in entries)
                data.Add(entry.Type, entry.Amount, entry.IsPositive);

            GlobalContext.GetSignal<AnimateCurrencyCollectionSignal>().Dispatch(data);
        }

        [Serializable]
        private class Entry
        {
            public ERewardType Type;
            public int Amount;
            public bool IsPositive;
        }
    }
}
