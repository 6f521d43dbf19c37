/*
 * Base ScriptableObject for definitions identified by an obscured integer id. Ordering, equality
 * and hashing all use only that id, so two assets with the same id compare as equal.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Definitions
{
    public abstract class ADefinition : ScriptableObject, IComparable<ADefinition>, IEquatable<ADefinition>
    {
        /// <summary>
        /// Stays -1 until an id is set on the asset.
        /// </summary>
        [SerializeField] private ObscuredInt id = -1;
        public ObscuredInt Id => id;

        public int CompareTo(ADefinition other) {
            return ((int)id).CompareTo((int) other.Id);
        }

        public bool Equals(ADefinition other) {
            return id.Equals(other.id);
        }

        public override int GetHashCode() {
            return id;
        }

        public override bool Equals(object other) {
            var definition = other as ADefinition;
            // A null object, or one that is not an ADefinition, gives false.
            return definition != null && Equals(definition);
        }
    }
}
