using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Common.impl;
#pragma warning disable 618

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Services {
	/// <summary>
	/// Named random source with a known seed and a count of draws taken.
	/// </summary>
	public class RandomGenerator : IService {
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(RandomGenerator));
		
		private System.Random random;
		private static ObscuredInt offset;
		private readonly string name;
		public ObscuredInt Seed { get; private set; }
		public int UsageCount { get; private set; }

		public RandomGenerator(string name) {
			this.name = name;
			SetSeed(GenerateSeed());
		}

		public RandomGenerator(string name, ObscuredInt seed) {
			this.name = name;
			SetSeed(seed);
		}

		/// <summary>
		/// The min bound is inclusive and max exclusive, as with System.Random.Next, so Range(0, 3)
		/// yields 0, 1 or 2.
		/// </summary>
		public ObscuredInt Range(ObscuredInt min, ObscuredInt max) {
			IncreaseCounter();
			return random.Next(min, max);
		}

		public float NextFloat() {
			IncreaseCounter();
			return (float)random.NextDouble();
		}
		
		/// <summary>
		/// Reseeding restarts the sequence but leaves UsageCount unchanged.
		/// </summary>
		public void SetSeed(ObscuredInt seed) {
			Seed = seed;
			this.random = new System.Random(seed);
		}

		/// <summary>
		/// Randomizers take the current seed, so they are independent of this generator's draw
		/// position.
		/// </summary>
		public Randomizer<T> CreateRandomizer<T>() {
			return new Randomizer<T> {
				Seed = (int) Seed,
			};
		}

		public Randomizer<T> CreateRandomizer<T>(IEnumerable<T> data) {
			var randomizer = CreateRandomizer<T>();

			randomizer.AddItems(data);

			return randomizer;
		}

		/// <summary>
		/// An empty list returns default without drawing, so UsageCount stays unchanged.
		/// </summary>
		public T GetRandom<T>(List<T> collection) {
			if (collection.Count > 0) {
				var index = (int) Range(0, collection.Count);
				return collection[index];
			}

			return default(T);
		}

		/// <summary>
		/// Sadly C# lacks the proper integration of IEnumerable and ICollection; you cannot index a 
		/// enumerable because some types, such as hashsets, do not maintain a index - therefore this
		/// doesn't carry the randomness desired. In the chance that a collection does provide random
		/// access it's best to avoid calling this method and not ignore the inherent inefficiency.
		/// </summary>
		public T GetRandomFromCollection<T>(ICollection<T> collection) {
			// Walks the enumerator index steps from the first item; the cost grows with the chosen
			// position.
			if (collection.Count > 0) {
				var index = (int)Range(0, collection.Count);
				var enumerator = collection.GetEnumerator();
				// The first MoveNext reaches element 0, so the loop runs index further steps.
				enumerator.MoveNext();

				for (var i = 0; i < index; ++i) {
					enumerator.MoveNext();
				}

				var result = enumerator.Current;
				enumerator.Dispose();
				return result;
			}

			return default(T);
		}

		private void IncreaseCounter() {
			UsageCount++;
		}

		/// <summary>
		/// Ticks are cut to int and the offset grows on each call, so two seeds made in the same
		/// tick still differ.
		/// </summary>
		public ObscuredInt GenerateSeed() {
			offset++;
			return (int) DateTime.UtcNow.Ticks + offset;
		}
	}
}
