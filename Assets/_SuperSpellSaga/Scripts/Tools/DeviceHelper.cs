/*
 * Reads device facts from Unity's SystemInfo and gathers them into a dictionary keyed by
 * snake_case names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Tools
{
    public static class DeviceHelper
    {
        public static long GetDeviceMemoryKB()
        {
            // systemMemorySize is in megabytes, and the cast to long comes before the multiply, so
            // the product is worked out in 64 bits; 4096 MB gives 4194304 KB.
            return (long)SystemInfo.systemMemorySize * 1024;
        }

        public static string GetDeviceModel()
        {
            return SystemInfo.deviceModel;
        }

        public static string GetDeviceName()
        {
            return SystemInfo.deviceName;
        }

        public static string GetDevicePlatform()
        {
            // A fixed value, not read from SystemInfo.
            return "Android";
        }

        public static string GetDevicePlatformVersion()
        {
            return SystemInfo.operatingSystem;
        }

        public static int GetCPUCores()
        {
            return SystemInfo.processorCount;
        }

        public static Dictionary<string, object> CollectDeviceInformation()
        {
            // Each entry calls its getter again when the dictionary is built; memory goes in as a
            // boxed long and the CPU core count as a boxed int.
            return new Dictionary<string, object>
            {
                { "device_memory_kb", GetDeviceMemoryKB() },
                { "device_model", GetDeviceModel() },
                { "device_name", GetDeviceName() },
                { "device_platform", GetDevicePlatform() },
                { "device_platform_version", GetDevicePlatformVersion() },
                { "device_cpu_cores",GetCPUCores() },
            };
        }
    }
}
