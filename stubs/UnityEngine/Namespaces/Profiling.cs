// Stand-in for the Unity engine: profiler (memory figures from the .NET runtime; samples are accepted and dropped).
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static bool supported { get { return false; } }
        public static long usedHeapSizeLong { get { return GC.GetTotalMemory(false); } }
        public static long GetMonoHeapSizeLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
    }

    public class Sampler
    {
        internal string m_Name;
        internal Sampler() { }
        public string name { get { return m_Name; } }
        public bool isValid { get { return true; } }
        /// <summary>
        /// Any name gives a valid sampler here, whereas Unity returns one whose isValid is false
        /// when no sampler of that name exists.
        /// </summary>
        public static Sampler Get(string name) { return new Sampler { m_Name = name }; }
    }

    public sealed class CustomSampler : Sampler
    {
        internal CustomSampler() { }
        public static CustomSampler Create(string name) { return new CustomSampler { m_Name = name }; }
        public static CustomSampler Create(string name, bool collectGpuData) { return Create(name); }
        public void End() { }
    }

    public sealed class Recorder
    {
        internal Recorder() { }
        public bool isValid { get { return true; } }
        public bool enabled { get; set; }
        public static Recorder Get(string samplerName) { return new Recorder(); }
    }
}
