// Stand-in for the Unity engine: audio (clips, sources and the listener keep their state; nothing is heard).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);

        private float[] m_Data = new float[0];
        private int m_Samples;
        private int m_Channels = 1;
        private int m_Frequency = 44100;

        private AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = Math.Max(1, channels), m_Frequency = Math.Max(1, frequency) };
            c.m_Data = new float[lengthSamples * c.m_Channels];
            return c;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
        {
            // The reader callback is ignored, so the clip stays silent with all-zero samples;
            // Unity calls it to fill the clip's data, and for a streamed clip it keeps calling it
            // while the clip plays.
            return Create(name, lengthSamples, channels, frequency, stream);
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            return Create(name, lengthSamples, channels, frequency, stream);
        }

        public float length { get { return m_Frequency == 0 ? 0f : (float)m_Samples / m_Frequency; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        public bool preloadAudioData { get { return true; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }

        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length && start + i < m_Data.Length; i++) data[i] = m_Data[start + i];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length && start + i < m_Data.Length; i++) m_Data[start + i] = data[i];
            return true;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Paused;
        [NonSerialized] private double m_StartTime;
        [NonSerialized] private float m_PausedAt;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public int priority { get; set; } = 128;

        private float Elapsed
        {
            get
            {
                if (m_Paused) return m_PausedAt;
                return (float)(Time.unscaledTimeAsDouble - m_StartTime) * Math.Abs(m_Pitch);
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (m_Loop) return true;
                float len = m_Clip == null ? 0f : m_Clip.length;
                return Elapsed < len;
            }
        }

        public float time
        {
            get
            {
                if (!m_Playing || m_Clip == null || m_Clip.length <= 0f) return 0f;
                float e = Elapsed;
                return m_Loop ? e % m_Clip.length : Math.Min(e, m_Clip.length);
            }
            set
            {
                m_StartTime = Time.unscaledTimeAsDouble - value / (m_Pitch == 0f ? 1f : Math.Abs(m_Pitch));
                if (m_Paused) m_PausedAt = value;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Time.unscaledTimeAsDouble;
        }

        /// <summary>
        /// The delay argument is ignored, so playback starts at once; Unity holds back the start by
        /// that many samples.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        /// <summary>
        /// Both PlayOneShot overloads are empty, so nothing starts and isPlaying and time don't
        /// change; Unity plays the clip once on this source alongside whatever is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_PausedAt = Elapsed;
            m_Paused = true;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;
        public static float volume { get { return s_Volume; } set { s_Volume = value; } }
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
}
