/*
 * Serializable pair of an attribute name and an untyped value, created empty or with both fields
 * set by the two-argument constructor.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class AttributeValuePair
    {
        public string attribute;
        public object value;

        public AttributeValuePair()
        {
            
        }

        public AttributeValuePair(string attribute, object value)
        {
            this.attribute = attribute;
            this.value = value;
        }
    }
}
