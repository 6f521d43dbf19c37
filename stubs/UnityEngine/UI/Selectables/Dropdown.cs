// Stand-in for the Unity engine: Dropdown (option list and chosen index kept; onValueChanged on change; no popup is shown).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public OptionData() { }

            public OptionData(string text) { this.text = text; }

            public OptionData(Sprite image) { this.image = image; }

            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }

            public string text { get { return m_Text; } set { m_Text = value; } }

            public Sprite image { get { return m_Image; } set { m_Image = value; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options; }
            set
            {
                m_Options = value ?? new List<OptionData>();
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public int value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(int input)
        {
            int next = Mathf.Clamp(input, 0, Mathf.Max(0, m_Options.Count - 1));
            if (m_Value == next) return;
            m_Value = next;
            m_OnValueChanged.Invoke(m_Value);
        }

        /// <summary>
        /// Only clamps the index here; Unity's RefreshShownValue also writes the chosen option's
        /// text and image into the caption.
        /// </summary>
        private void RefreshShownValue()
        {
            m_Value = Mathf.Clamp(m_Value, 0, Mathf.Max(0, m_Options.Count - 1));
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

    }
}
