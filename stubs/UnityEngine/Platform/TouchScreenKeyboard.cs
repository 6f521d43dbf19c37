// Stand-in for the Unity engine: on-screen keyboard (keeps its text and status; nothing is drawn). The player types
// into the keyboard that shows (Shown) and presses Done (Type), or the back key cancels it (Cancel).
namespace UnityEngine
{
    /// <summary>
    /// Keeps an on-screen keyboard's text and status in memory and never draws one. Each Open
    /// replaces the current keyboard, which counts as shown only while it is active with Visible
    /// status. It stays shown until Type, Cancel or clearing active ends it.
    /// </summary>
    public enum TouchScreenKeyboardType
    {
        Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5,
        NamePhonePad = 6, EmailAddress = 7, NintendoNetworkAccount = 8, Social = 9, Search = 10, DecimalPad = 11
    }

    public class TouchScreenKeyboard
    {
        public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }

        private static TouchScreenKeyboard s_Current;
        private Status m_Status = Status.Visible;
        private bool m_Active = true;

        /// <summary>
        /// The autocorrection, multiline, secure, alert and textPlaceholder arguments are ignored
        /// here. In Unity they configure the native keyboard.
        /// </summary>
        public TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder, int characterLimit)
        {
            this.text = text ?? string.Empty;
            type = keyboardType;
            this.characterLimit = characterLimit;
        }

        /// <summary>The keyboard on screen, if one shows.</summary>
        public static TouchScreenKeyboard Shown { get { return visible ? s_Current : null; } }

        /// <summary>The user types the text (up to the character limit) in place of the keyboard's and presses Done: the keyboard hides.</summary>
        public void Type(string typed)
        {
            text = characterLimit > 0 && typed.Length > characterLimit ? typed.Substring(0, characterLimit) : typed;
            m_Status = Status.Done;
            m_Active = false;
        }

        /// <summary>The back key while the keyboard shows: it hides, cancelled.</summary>
        public void Cancel()
        {
            m_Status = Status.Canceled;
            m_Active = false;
        }

        /// <summary>
        /// This is always false here. In Unity it is true on platforms with a touch keyboard, such
        /// as iOS and Android.
        /// </summary>
        public static bool isSupported { get { return false; } }
        public static bool visible { get { return s_Current != null && s_Current.m_Active && s_Current.m_Status == Status.Visible; } }
        public static Rect area { get { return new Rect(0f, 0f, 0f, 0f); } }

        public string text { get; set; }
        public bool active
        {
            get { return m_Active; }
            set
            {
                m_Active = value;
                if (!value && m_Status == Status.Visible) m_Status = Status.LostFocus;
            }
        }
        public Status status { get { return m_Status; } }
        public bool done { get { return m_Status == Status.Done; } }
        public int characterLimit { get; set; }
        public RangeInt selection { get; set; }
        public TouchScreenKeyboardType type { get; private set; }

        public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default, true, false, false, false, string.Empty, 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false, false, string.Empty, 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text, keyboardType, autocorrection, false, false, false, string.Empty, 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text, keyboardType, autocorrection, multiline, false, false, string.Empty, 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text, keyboardType, autocorrection, multiline, secure, false, string.Empty, 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, string.Empty, 0); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder, 0); }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder, int characterLimit)
        {
            s_Current = new TouchScreenKeyboard(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder, characterLimit);
            return s_Current;
        }
    }

    public struct RangeInt
    {
        public int start;
        public int length;
        public RangeInt(int start, int length) { this.start = start; this.length = length; }
        public int end { get { return start + length; } }
    }
}
