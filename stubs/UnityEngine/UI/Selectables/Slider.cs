// Stand-in for the Unity engine: Slider (value kept within min..max; onValueChanged on change).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                if (m_MinValue == value) return;
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                if (m_MaxValue == value) return;
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private float ClampValue(float input)
        {
            float low = Mathf.Min(minValue, maxValue);
            float high = Mathf.Max(minValue, maxValue);
            return Mathf.Clamp(input, low, high);
        }

        /// <summary>
        /// Moves no fill or handle here; Unity's Slider also updates its fill and handle before
        /// raising onValueChanged.
        /// </summary>
        protected virtual void Set(float input)
        {
            float next = ClampValue(input);
            if (m_Value == next) return;
            m_Value = next;
            m_OnValueChanged.Invoke(next);
        }
    }
}
