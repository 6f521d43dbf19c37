// Stand-in for the Unity engine: audio (clips, sources and the listener keep their state; nothing is heard).
using System;

namespace UnityEngine
{
    public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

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
            return Create(name, lengthSamples, channels, frequency, stream);
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            return Create(name, lengthSamples, channels, frequency, stream);
        }

        public float length { get { return m_Frequency == 0 ? 0f : (float)m_Samples / m_Frequency; } }
        public int samples { get { return m_Samples; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        public AudioClipLoadType loadType { get { return AudioClipLoadType.DecompressOnLoad; } }
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool preloadAudioData { get { return true; } }
        public bool loadInBackground { get { return false; } }
        public bool ambisonic { get { return false; } }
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
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool spatialize { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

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

        public bool isVirtual { get { return false; } }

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

        public int timeSamples
        {
            get { return m_Clip == null ? 0 : (int)(time * m_Clip.frequency); }
            set { if (m_Clip != null) time = (float)value / m_Clip.frequency; }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Time.unscaledTimeAsDouble;
        }

        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); m_StartTime += delay; }
        public void PlayScheduled(double time) { Play(); }
        public void SetScheduledStartTime(double time) { }
        public void SetScheduledEndTime(double time) { }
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

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartTime = Time.unscaledTimeAsDouble - m_PausedAt / (m_Pitch == 0f ? 1f : Math.Abs(m_Pitch));
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
    }

    public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }

    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;
        public static float volume { get { return s_Volume; } set { s_Volume = value; } }
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
    }

    public enum AudioSpeakerMode { Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }

    public struct AudioConfiguration
    {
        public AudioSpeakerMode speakerMode;
        public int dspBufferSize;
        public int sampleRate;
        public int numRealVoices;
        public int numVirtualVoices;
    }

    public sealed class AudioSettings
    {
        public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);
        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;
        private static AudioConfiguration s_Config = new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo, dspBufferSize = 1024, sampleRate = 48000, numRealVoices = 32, numVirtualVoices = 512 };

        public static double dspTime { get { return Time.realtimeSinceStartupAsDouble; } }
        public static int outputSampleRate { get { return s_Config.sampleRate; } }
        public static AudioSpeakerMode speakerMode { get { return s_Config.speakerMode; } set { s_Config.speakerMode = value; } }
        public static AudioSpeakerMode driverCapabilities { get { return AudioSpeakerMode.Stereo; } }
        public static AudioConfiguration GetConfiguration() { return s_Config; }

        public static bool Reset(AudioConfiguration config)
        {
            s_Config = config;
            if (OnAudioConfigurationChanged != null) OnAudioConfigurationChanged(false);
            return true;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, float> m_Floats = new System.Collections.Generic.Dictionary<string, float>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        public bool SetFloat(string name, float value) { m_Floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_Floats.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return m_Floats.Remove(name); }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) { return new AudioMixerGroup[0]; }
        public AudioMixerSnapshot FindSnapshot(string name) { return null; }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) { }
    }

    public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }
}
