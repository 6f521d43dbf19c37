/*
 * Immutable attribute type whose integer Id is the key the inventory uses to tell types apart.
 */
using GameUtilities.AttributeSystem.api;

namespace GameUtilities.AttributeSystem.impl {
    public class AttributeType : IAttributeType {
        public int Id { get; private set; }
        public string Name { get; private set; }

        public AttributeType(int id, string name) {
            Id = id;
            Name = name;
        }
    }
}
