// Stand-in for the Unity engine: profiler (memory figures from the .NET runtime; samples are accepted and dropped).
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static bool supported { get { return false; } }
        public static bool enableBinaryLog { get; set; }
        public static string logFile { get; set; }
        public static int maxNumberOfSamplesPerFrame { get; set; }

        [Obsolete("usedHeapSize has been deprecated since it is limited to 4GB. Please use usedHeapSizeLong instead.")]
        public static uint usedHeapSize { get { return (uint)Math.Min(uint.MaxValue, usedHeapSizeLong); } }
        public static long usedHeapSizeLong { get { return GC.GetTotalMemory(false); } }
        public static long GetMonoHeapSizeLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemoryLong() { return GC.GetGCMemoryInfo().TotalCommittedBytes; }
        public static long GetTotalUnusedReservedMemoryLong() { return Math.Max(0, GetTotalReservedMemoryLong() - GetTotalAllocatedMemoryLong()); }
        public static long GetRuntimeMemorySizeLong(Object o) { return 0; }
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        public static void BeginThreadProfiling(string threadGroupName, string threadName) { }
        public static void EndThreadProfiling() { }
    }

    public class Sampler
    {
        internal string m_Name;
        internal Sampler() { }
        public string name { get { return m_Name; } }
        public bool isValid { get { return true; } }
        public Recorder GetRecorder() { return new Recorder(); }
        public static Sampler Get(string name) { return new Sampler { m_Name = name }; }
    }

    public sealed class CustomSampler : Sampler
    {
        internal CustomSampler() { }
        public static CustomSampler Create(string name) { return new CustomSampler { m_Name = name }; }
        public static CustomSampler Create(string name, bool collectGpuData) { return Create(name); }
        public void Begin() { }
        public void Begin(Object targetObject) { }
        public void End() { }
    }

    public sealed class Recorder
    {
        internal Recorder() { }
        public bool isValid { get { return true; } }
        public bool enabled { get; set; }
        public long elapsedNanoseconds { get { return 0; } }
        public int sampleBlockCount { get { return 0; } }
        public static Recorder Get(string samplerName) { return new Recorder(); }
    }
}
