/*
 * Picks and pools the renderer for each clan log message in a scrolling list. Awake builds one
 * Entry per configured prefab, and each Entry owns a component pool preloaded with a few
 * instances. A dictionary keyed by prefab instance ID holds the entries, so slots that point at
 * the same prefab share one pool. GetCellPrefab and CreateCell both go through GetEntry, which
 * chooses by message type, by event subtype, and by whether the sender is the local player. Each
 * created renderer is tagged with its prefab ID so that ReleaseRenderer can return it to the pool
 * it came from. Because the entries only exist after Awake, Awake has to run before the base class
 * asks for cells.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets.GameToolBox.UnityUtilities.UI.Layout.CellFactories;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Extensions;
using UnityUtilities.Pooling;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Factories
{
    public class ClanLogCellFactory : DynamicCellFactory<ClanLogMessage>
    {
        /// <summary>
        /// Prefabs assigned in the inspector, one slot per kind of cell. Several slots may hold the
        /// same prefab, and those slots then share one pool.
        /// </summary>
        [Serializable]
        private class Prefabs
        {
            public DynamicCellRenderer Event;
            public DynamicCellRenderer JoinEvent;
            public DynamicCellRenderer LeaveEvent;
            public DynamicCellRenderer PromoteEvent;
            public DynamicCellRenderer DemoteEvent;
            public DynamicCellRenderer KickEvent;
            public DynamicCellRenderer AreaUnlockEvent;
            public DynamicCellRenderer SkillRankEvent;

            public DynamicCellRenderer LeftText;
            public DynamicCellRenderer RightText;
            public DynamicCellRenderer RightEmote;
            public DynamicCellRenderer LeftEmote;
            public DynamicCellRenderer SpellDeck;
            public DynamicCellRenderer Replay;
            public DynamicCellRenderer SpellSharing;
            public DynamicCellRenderer BattleRequest;
        }

        /// <summary>
        /// Pairs a prefab with the pool that creates and recycles its instances.
        /// </summary>
        private class Entry
        {
            public readonly DynamicCellRenderer Prefab;

            /// <summary>
            /// The prefab's instance ID, stamped on every instance handed out so the instance can
            /// be matched back to this Entry when it is released.
            /// </summary>
            private readonly int prefabId;
            private readonly ComponentPool<DynamicCellRenderer> pool;

            public Entry(DynamicCellRenderer prefab, Transform parent, int preloadCount)
            {
                Prefab = prefab;
                prefabId = prefab.GetInstanceID();

                // The pool's second argument never drops below 20. With a preload count of 3 it is
                // 20, and with 25 it is 25.
                pool = new ComponentPool<DynamicCellRenderer>(prefab, Mathf.Max(20, preloadCount))
                {
                    Parent = parent,
                };

                // Creates preloadCount instances up front, so the first cells shown do not have to
                // be instantiated.
                pool.FillPool(preloadCount);
            }

            public DynamicCellRenderer Get()
            {
                DynamicCellRenderer renderer = pool.Get();

                // Records the prefab ID on the instance. ReleaseRenderer reads it back to find
                // this Entry's pool.
                renderer.RequireComponent<PoolableComponent>().SetPrefabId(prefabId);

                return renderer;
            }

            public void Pool(DynamicCellRenderer renderer)
            {
                pool.Pool(renderer);
            }
        }

        /// <summary>
        /// Typed slots that GetEntry returns. Slots that share a prefab refer to the same Entry
        /// object.
        /// </summary>
        private class Entries
        {
            public Entry Event;
            public Entry JoinEvent;
            public Entry LeaveEvent;
            public Entry PromoteEvent;
            public Entry DemoteEvent;
            public Entry KickEvent;
            public Entry AreaUnlockEvent;
            public Entry SkillRankEvent;

            public Entry LeftText;
            public Entry RightText;
            public Entry LeftEmote;
            public Entry RightEmote;
            public Entry SpellDeck;
            public Entry Replay;
            public Entry SpellSharing;
            public Entry BattleRequest;
        }


        [SerializeField] private Prefabs prefabs;

        private Entries entries;
        /// <summary>
        /// Maps a prefab instance ID to its Entry. ReleaseRenderer uses it to route a renderer back
        /// to its pool.
        /// </summary>
        private Dictionary<int, Entry> entryLookup;

        private void Awake()
        {
            entries = new Entries();
            entryLookup = new Dictionary<int, Entry>();

            // The second argument is how many instances to preload. Text and spell-sharing cells
            // get 5, and area-unlock and skill-rank events get 1.
            entries.Event = AddEntry(prefabs.Event, 3);
            entries.JoinEvent = AddEntry(prefabs.JoinEvent, 3);
            entries.LeaveEvent = AddEntry(prefabs.LeaveEvent, 3);
            entries.PromoteEvent = AddEntry(prefabs.PromoteEvent, 3);
            entries.DemoteEvent = AddEntry(prefabs.DemoteEvent, 3);
            entries.KickEvent = AddEntry(prefabs.KickEvent, 2);
            entries.AreaUnlockEvent = AddEntry(prefabs.AreaUnlockEvent, 1);
            entries.SkillRankEvent = AddEntry(prefabs.SkillRankEvent, 1);

            entries.LeftText = AddEntry(prefabs.LeftText, 5);
            entries.RightText = AddEntry(prefabs.RightText, 5);
            entries.LeftEmote = AddEntry(prefabs.LeftEmote, 3);
            entries.RightEmote = AddEntry(prefabs.RightEmote, 3);
            entries.SpellDeck = AddEntry(prefabs.SpellDeck, 2);
            entries.Replay = AddEntry(prefabs.Replay, 2);
            entries.SpellSharing = AddEntry(prefabs.SpellSharing, 5);
            entries.BattleRequest = AddEntry(prefabs.BattleRequest, 2);
        }

        private Entry AddEntry(DynamicCellRenderer prefab, int preloadCount)
        {
            int id = prefab.GetInstanceID();
            // A prefab that is already registered reuses its Entry, and the preload count from its
            // first registration wins. For example, if LeftText and RightText use the same prefab,
            // only 5 instances are preloaded, not 10.
            if (entryLookup.TryGetValue(id, out Entry entry) == false)
            {
                entry = new Entry(prefab, transform, preloadCount);
                entryLookup.Add(id, entry);
            }

            return entry;
        }

        protected override void ReleaseRenderer(DynamicCellRenderer renderer)
        {
            // Renderers without a PoolableComponent, or with an ID that is not in entryLookup, are
            // not pooled by this method.
            PoolableComponent poolable = renderer.GetComponent<PoolableComponent>();
            if (poolable)
            {
                if (entryLookup.TryGetValue(poolable.PrefabId, out Entry entry))
                    entry.Pool(renderer);
            }
        }

        /// <summary>
        /// Routes through the same GetEntry as CreateCell, so the prefab reported for a message
        /// always matches the instance created for it.
        /// </summary>
        protected override DynamicCellRenderer GetCellPrefab(ClanLogMessage data)
        {
            return GetEntry(data).Prefab;
        }

        protected override DynamicCellRenderer CreateCell(ClanLogMessage data)
        {
            return GetEntry(data).Get();
        }

        private Entry GetEntry(ClanLogMessage data)
        {
            IGameState gameModel = GlobalContext.GetModel<IGameState>();
            // Compares the local user's player tag with the sender's tag. It only affects text and
            // emote cells, which go on the right for the local player's own messages and on the
            // left for everyone else's.
            bool isSelf = gameModel.User.PlayerTag == data.Sender.Tag;

            switch (data.MessageType)
            {
                case EClanLogTypes.Event:
                    // Event messages must carry an EventClanLogMessage, otherwise this cast throws
                    // InvalidCastException.
                    EventClanLogMessage eventLog = (EventClanLogMessage)data.Message;

                    switch (eventLog.EventType)
                    {
                        case EClanLogEvents.Join: return entries.JoinEvent;
                        case EClanLogEvents.Leave: return entries.LeaveEvent;
                        case EClanLogEvents.Promotion: return entries.PromoteEvent;
                        case EClanLogEvents.Demotion: return entries.DemoteEvent;
                        case EClanLogEvents.Kick: return entries.KickEvent;
                        case EClanLogEvents.AreaUnlocked: return entries.AreaUnlockEvent;
                        case EClanLogEvents.SkillRankReached: return entries.SkillRankEvent;
                        // Event subtypes not listed above use the generic event cell.
                        default: return entries.Event;
                    }

                case EClanLogTypes.Text:
                    return isSelf == false ? entries.LeftText : entries.RightText;

                case EClanLogTypes.Emote:
                    return isSelf == false ? entries.LeftEmote : entries.RightEmote;

                case EClanLogTypes.SpellDeck:
                    return entries.SpellDeck;

                case EClanLogTypes.Replay:
                    return entries.Replay;

                case EClanLogTypes.SpellSharingRequest:
                    return entries.SpellSharing;

                case EClanLogTypes.BattleRequest:
                    return entries.BattleRequest;
            }

            // Message types with no case reach this line and get null. GetCellPrefab and
            // CreateCell use the result directly.
            return null;
        }
    }
}
