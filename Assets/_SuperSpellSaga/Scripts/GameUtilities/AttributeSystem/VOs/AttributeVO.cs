/*
 * Pairs an attribute type with the value object that holds its modifiable number; both are fixed
 * once constructed.
 */
using GameUtilities.AttributeSystem.api;

namespace GameUtilities.AttributeSystem.VOs {
    public class AttributeVO {
        public IAttributeType Type { get; private set; }
        public IAttributeValue Attribute { get; private set; }

        public AttributeVO(IAttributeType type, IAttributeValue attribute) {
            Type = type;
            Attribute = attribute;
        }
    }
}
