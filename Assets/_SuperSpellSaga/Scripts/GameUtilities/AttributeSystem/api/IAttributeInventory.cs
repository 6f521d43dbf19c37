using System.Collections.Generic;
using GameUtilities.AttributeSystem.VOs;

namespace GameUtilities.AttributeSystem.api {
    /// <summary>
    /// A set of attributes, at most one per attribute type.
    /// </summary>
    public interface IAttributeInventory : IEnumerable<AttributeVO> {
        bool HasAttribute(IAttributeType type);
        void AddAttribute(IAttributeType type, float initialValue);
        void AddAttribute(AttributeVO attribute);
        AttributeVO GetAttribute(IAttributeType type);
        IAttributeValue GetAttributeValue(IAttributeType type);
    }
}
