/*
 * Keeps a list of items and draws, removes or shuffles them using one Random instance that can be
 * reseeded for repeatable sequences.
 */
using System;
using System.Collections.Generic;
using GameUtilities.Common.api;

namespace GameUtilities.Common.impl {
    public class Randomizer<T> : IRandomizer<T> {
        private int? seed;
        public int Seed {
            // Reports 0 while no seed has been set, although the parameterless Random then in use
            // has no known seed.
            get { return seed.GetValueOrDefault(); }
            set {
                // Assigning the current seed again keeps the existing Random, so the sequence is
                // not restarted.
                if (value != seed) {
                    seed = value; 
                    random = new Random(value);
                }
            }
        }

        private readonly List<T> items;
        public int ItemCount { get { return items.Count; } }
        private Random random;

        public Randomizer() {
            items = new List<T>();
            random = new Random();
        }

        /// <param name="availableItems"> All items that can be returned </param>
        public Randomizer(params T[] availableItems) : this(){
            Initialize(availableItems);
        }

        /// <param name="availableItems"> All items that can be returned </param>
        public Randomizer(IEnumerable<T> availableItems) : this(){
            Initialize(availableItems);
        }

        public T GetRandom() {
            if (items.Count > 0) {
                var i = random.Next(0, items.Count);
                return items[i];
            }
            return default(T);
        }

        public T GetRandomAndRemove() {
            var random = GetRandom();
            // Remove deletes the first element equal to the drawn one, which may sit at a
            // different index when duplicates exist.
            items.Remove(random);
            return random;
        }

        public void AddItems(IEnumerable<T> newItems) {
            items.AddRange(newItems);
        }

        public void AddItem(T item) {
            items.Add(item);
        }

        public void RemoveItem(T item) {
            items.Remove(item);
        }

        /// <summary>
        /// Fisher-Yates: each pass swaps slot n with a random slot from 0 to n; for three items
        /// slot 2 swaps first, then slot 1.
        /// </summary>
        public void Shuffle() {
            int n = items.Count;
            while (n > 0) {
                n--;
                int k = random.Next(n + 1);
                T value = items[k];
                items[k] = items[n];
                items[n] = value;
            }
        }

        
        private void Initialize(IEnumerable<T> availableItems) {
            items.AddRange(availableItems);
        }
    }
}
