// Stand-in for the Unity engine: AssetBundle (none can be loaded here: loads give null, on a later frame for async ones).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get { return null; } }
    }

    public class AssetBundleRequest : ResourceRequest
    {
    }

    public sealed class AssetBundle : Object
    {
        private AssetBundle() { }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return Pending(); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return Pending(); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset) { return Pending(); }

        private static AssetBundleCreateRequest Pending()
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            r.CompleteNextFrame(null);
            return r;
        }

        public bool Contains(string name) { return false; }
        public Object LoadAsset(string name) { return null; }
        public Object LoadAsset(string name, Type type) { return null; }
        public T LoadAsset<T>(string name) where T : Object { return null; }
        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name) { return PendingAsset(); }
        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name, Type type) { return PendingAsset(); }
        public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string name) { return PendingAsset(); }

        private static AssetBundleRequest PendingAsset()
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.CompleteNextFrame(null);
            return r;
        }
        public void Unload(bool unloadAllLoadedObjects) { Destroy(this); }
    }

    [Serializable]
    public struct Hash128 : IEquatable<Hash128>, IComparable<Hash128>
    {
        private ulong m_u64_0;
        private ulong m_u64_1;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
        {
            m_u64_0 = ((ulong)u32_1 << 32) | u32_0;
            m_u64_1 = ((ulong)u32_3 << 32) | u32_2;
        }

        public bool isValid { get { return m_u64_0 != 0 || m_u64_1 != 0; } }

        public static Hash128 Parse(string hashString)
        {
            Hash128 h = new Hash128();
            if (string.IsNullOrEmpty(hashString)) return h;
            string s = hashString.PadRight(32, '0');
            h.m_u64_0 = Convert.ToUInt64(s.Substring(0, 16), 16);
            h.m_u64_1 = Convert.ToUInt64(s.Substring(16, 16), 16);
            return h;
        }

        public override string ToString() { return m_u64_0.ToString("x16") + m_u64_1.ToString("x16"); }
        public bool Equals(Hash128 other) { return m_u64_0 == other.m_u64_0 && m_u64_1 == other.m_u64_1; }
        public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
        public override int GetHashCode() { return m_u64_0.GetHashCode() ^ m_u64_1.GetHashCode(); }
        public int CompareTo(Hash128 rhs) { int c = m_u64_0.CompareTo(rhs.m_u64_0); return c != 0 ? c : m_u64_1.CompareTo(rhs.m_u64_1); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }
}
