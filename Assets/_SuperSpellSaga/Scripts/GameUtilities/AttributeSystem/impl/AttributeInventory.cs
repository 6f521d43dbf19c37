/*
 * Stores at most one attribute per type Id, so the inventory answers lookups by type and
 * enumerates the stored pairs; a type is matched by its Id alone, not by reference.
 */
using System.Collections;
using System.Collections.Generic;
using GameUtilities.AttributeSystem.api;
using GameUtilities.AttributeSystem.VOs;

namespace GameUtilities.AttributeSystem.impl {
    public class AttributeInventory : IAttributeInventory {
        private readonly IDictionary<int, AttributeVO> attributes;

        public AttributeInventory() {
            attributes = new Dictionary<int, AttributeVO>();
        }

        public bool HasAttribute(IAttributeType type) {
            return attributes.ContainsKey(type.Id);
        }

        public void AddAttribute(IAttributeType type, float initialValue) {
            AddAttribute(new AttributeVO(type, new AttributeValue(initialValue)));
        }

        public void AddAttribute(AttributeVO attribute) {
            // Indexer assignment replaces any entry with the same type Id instead of throwing, so
            // re-adding a type discards its old value.
            attributes[attribute.Type.Id] = attribute;
        }

        public AttributeVO GetAttribute(IAttributeType type) {
            AttributeVO vo;
            // When the Id is absent TryGetValue leaves vo null, which is what the caller gets
            // back.
            attributes.TryGetValue(type.Id, out vo);
            return vo;
        }

        public IAttributeValue GetAttributeValue(IAttributeType type) {
            AttributeVO vo;
            if (attributes.TryGetValue(type.Id, out vo)) {
                return vo.Attribute;
            }
            return null;
        }

        public IEnumerator<AttributeVO> GetEnumerator() {
            return attributes.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
