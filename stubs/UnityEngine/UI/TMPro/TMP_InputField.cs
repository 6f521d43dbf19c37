// Stand-in for TextMesh Pro: TMP_InputField (text within the character limit, content type; onValueChanged when the text changes;
// onSubmit and onEndEdit when the device's keyboard closes with Done, through the player's Type).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public TMP_Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }

        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }

        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        /// <summary>
        /// The device's keyboard on this field: it opens with the field's text, the user replaces it and
        /// presses Done. The field takes the keyboard's text (onValueChanged if it changed), then sends
        /// onSubmit and, as it loses focus, onEndEdit.
        /// </summary>
        public void Type(string typed)
        {
            TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(m_Text, TouchScreenKeyboardType.Default, true, false, m_ContentType == ContentType.Password, false, string.Empty, m_CharacterLimit);
            keyboard.Type(typed);
            SetText(keyboard.text, true);
            m_OnSubmit.Invoke(m_Text);
            m_OnEndEdit.Invoke(m_Text);
        }

        /// <summary>The most characters the text may hold (0: no limit); a lower limit cuts the current text.</summary>
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) SetText(m_Text, true);
            }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        protected void SetText(string value, bool sendCallback)
        {
            string next = value ?? string.Empty;
            if (m_CharacterLimit > 0 && next.Length > m_CharacterLimit) next = next.Substring(0, m_CharacterLimit);
            if (next == m_Text) return;
            m_Text = next;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        /// <summary>Shows the text in the text component; the placeholder shows only while the text is empty.</summary>
        protected void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }
    }
}
