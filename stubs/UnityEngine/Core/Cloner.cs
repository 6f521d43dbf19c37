// Stand-in for the Unity engine: Instantiate (clones hierarchies and serialized fields, remapping inner references).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        private static readonly object s_Skip = new object();

        private sealed class RefComparer : IEqualityComparer<Object>
        {
            public static readonly RefComparer Instance = new RefComparer();
            public bool Equals(Object x, Object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp != null) srcGo = srcComp.gameObject;
            if (srcGo == null) return CloneLoose(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(RefComparer.Instance);
            GameObject root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";

            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                Component from = pair.Key as Component;
                if (from == null || from is Transform) continue;
                Component to = (Component)pair.Value;
                Behaviour fb = from as Behaviour;
                if (fb != null) ((Behaviour)to).EnabledFlag = fb.EnabledFlag;
                CopyFields(from, to, map, 0);
            }

            Transform src = srcGo.transform;
            Transform rt = root.transform;
            if (position.HasValue)
            {
                rt.LinkParentRaw(parent);
                rt.position = position.Value;
                rt.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent != null)
            {
                if (worldSpace)
                {
                    Vector3 wp = src.position;
                    Quaternion wr = src.rotation;
                    Vector3 ws = src.lossyScale;
                    rt.LinkParentRaw(parent);
                    rt.rotation = wr;
                    rt.position = wp;
                    Vector3 ps = parent.lossyScale;
                    rt.localScale = new Vector3(ps.x == 0f ? 0f : ws.x / ps.x, ps.y == 0f ? 0f : ws.y / ps.y, ps.z == 0f ? 0f : ws.z / ps.z);
                }
                else rt.LinkParentRaw(parent);
            }
            else if (src.parent != null)
            {
                rt.position = src.position;
                rt.rotation = src.rotation;
                rt.localScale = src.lossyScale;
            }

            if (root.activeInHierarchy) Lifecycle.RefreshGameObject(root);
            if (parent != null) Lifecycle.Send(parent.m_GameObject, m => m.OnTransformChildrenChanged, false);
            return srcComp != null ? map[srcComp] : root;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, true);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.isStatic = src.isStatic;
            dst.hideFlags = src.hideFlags;
            if (dst.m_Transform.GetType() != src.m_Transform.GetType()) dst.ReplaceTransform(src.m_Transform.GetType());
            dst.m_Transform.CopyValuesFrom(src.m_Transform);
            map[src] = dst;
            map[src.m_Transform] = dst.m_Transform;
            foreach (Component c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_Destroyed) continue;
                GameObject childCopy = CloneTree(child.m_GameObject, map);
                childCopy.m_Transform.LinkParentRaw(dst.m_Transform);
            }
            return dst;
        }

        private static Object CloneLoose(Object original)
        {
            ScriptableObject so = original as ScriptableObject;
            if (so != null)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(original.GetType(), true);
                Dictionary<Object, Object> map = new Dictionary<Object, Object>(RefComparer.Instance);
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                Engine.RegisterObject(copy);
                Lifecycle.StartScriptableObject(copy);
                return copy;
            }
            Object clone = original.CloneForInstantiate();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        private static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && !IsCoreType(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool byReference = f.IsDefined(typeof(SerializeReference), false);
                    bool serialized = f.IsPublic || byReference || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized) continue;
                    object value = f.GetValue(src);
                    object copy = CopyValue(value, f.FieldType, map, depth, byReference);
                    if (ReferenceEquals(copy, s_Skip)) continue;
                    f.SetValue(dst, copy);
                }
            }
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // A nested container such as int[][] or List<List<int>> passes this check and gets
            // copied, while Unity's serializer doesn't serialize jagged arrays or nested lists.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (IsList(t)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == s_EngineAssembly) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth, bool lenient)
        {
            if (!lenient && !IsSerializableType(declared)) return s_Skip;
            // A null field of a [Serializable] class type stays null in the clone, whereas Unity's
            // serializer, outside SerializeReference, gives such a field a new default instance.
            if (value == null) return null;
            Object uo = value as Object;
            if (uo != null)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            // The copy takes the value's runtime type, so a derived instance stays derived with
            // all its fields; Unity's serializer, outside SerializeReference, stores such a field
            // by its declared type and drops the derived part.
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return value;
            if (depth >= MaxDepth) return lenient ? value : null;
            if (t.IsArray)
            {
                Array a = (Array)value;
                if (a.Rank != 1) return value;
                Type et = t.GetElementType();
                Array copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object v = CopyValue(a.GetValue(i), et, map, depth + 1, true);
                    copy.SetValue(ReferenceEquals(v, s_Skip) ? a.GetValue(i) : v, i);
                }
                return copy;
            }
            if (IsList(t))
            {
                IList src = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (object item in src)
                {
                    object v = CopyValue(item, et, map, depth + 1, true);
                    copy.Add(ReferenceEquals(v, s_Skip) ? item : v);
                }
                return copy;
            }
            if (!IsSerializableType(t)) return lenient ? value : s_Skip;
            if (t.Assembly == s_EngineAssembly && t.IsValueType) return value;
            object clone;
            if (t.IsValueType) clone = value;
            else
            {
                try { clone = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { clone = RuntimeHelpers.GetUninitializedObject(t); }
            }
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}
