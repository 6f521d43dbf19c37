// Stand-in for the Unity engine: Transform (hierarchy, local and world position/rotation/scale).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Vector3 m_LocalPosition;
        [NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        [NonSerialized] private bool m_HasChanged = true;

        protected internal Transform() { }

        internal virtual void CopyFrom(Transform other)
        {
            m_LocalPosition = other.LocalPositionRaw;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
            m_Parent = other.m_Parent;
            m_Children.Clear();
            m_Children.AddRange(other.m_Children);
        }

        // Copies the local values only (not the hierarchy); used by Instantiate.
        internal virtual void CopyValuesFrom(Transform other)
        {
            m_LocalPosition = other.LocalPositionRaw;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }

        // Links under a parent without sending any message; used by Instantiate before Awake.
        internal void LinkParentRaw(Transform parent)
        {
            GameObject go = m_GameObject;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else if (go.m_Scene != null) go.m_Scene.roots.Remove(go);
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
                SetSceneRecursive(this, parent.m_GameObject.m_Scene);
            }
            else SceneManager.AddRoot(go, go.m_Scene ?? SceneManager.ActiveSceneData);
        }

        internal virtual Vector3 LocalPositionRaw { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public bool hasChanged { get { return m_HasChanged; } set { m_HasChanged = value; } }

        // ---- Local values ----

        public Vector3 localPosition
        {
            get { return LocalPositionRaw; }
            set { LocalPositionRaw = value; m_HasChanged = true; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = Quaternion.Normalize(value); m_HasChanged = true; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; m_HasChanged = true; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        // ---- World values ----

        public Vector3 position
        {
            get { return m_Parent == null ? LocalPositionRaw : m_Parent.TransformPoint(LocalPositionRaw); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Multiplies scales component by component up the parent chain and ignores rotation,
            // so a child turned 90° about z under a parent scaled (2,1,1) reads (2,1,1) here.
            // Unity works lossyScale out from the world matrix, so it gives about (1,2,1) for that
            // child.
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(LocalPositionRaw, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        // ---- Space conversions ----

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = LocalPositionRaw + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            p = Quaternion.Inverse(m_LocalRotation) * (p - LocalPositionRaw);
            return DivideSafe(p, m_LocalScale);
        }

        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
        public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }

        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, vector);
            return m_Parent == null ? v : m_Parent.TransformVector(v);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 v = m_Parent == null ? vector : m_Parent.InverseTransformVector(vector);
            return DivideSafe(Quaternion.Inverse(m_LocalRotation) * v, m_LocalScale);
        }

        private static Vector3 DivideSafe(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        // ---- Movement ----

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World) position += translation;
            else position += TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Translate(Vector3 translation, Transform relativeTo)
        {
            if (relativeTo != null) position += relativeTo.TransformDirection(translation);
            else position += translation;
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        // ---- Hierarchy ----

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent) || (parent == null && m_Parent == null)) return;
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot make a transform a child of itself or of one of its children.");
                return;
            }
            GameObject go = m_GameObject;
            Lifecycle.Send(go, m => m.OnBeforeTransformParentChanged, true);
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            Transform oldParent = m_Parent;

            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else if (go.m_Scene != null) go.m_Scene.roots.Remove(go);

            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
                SetSceneRecursive(this, parent.m_GameObject.m_Scene);
            }
            else
            {
                SceneData scene = go.m_Scene ?? SceneManager.ActiveSceneData;
                SceneManager.AddRoot(go, scene);
            }

            if (worldPositionStays)
            {
                rotation = worldRot;
                position = worldPos;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = DivideSafe(worldScale, parentScale);
            }
            m_HasChanged = true;
            if (go.m_Destroyed) return;
            Lifecycle.RefreshGameObject(go);
            Lifecycle.Send(go, m => m.OnTransformParentChanged, true);
            if (oldParent != null) Lifecycle.Send(oldParent.m_GameObject, m => m.OnTransformChildrenChanged, false);
            if (parent != null) Lifecycle.Send(parent.m_GameObject, m => m.OnTransformChildrenChanged, false);
            OnParentChanged();
        }

        internal virtual void OnParentChanged() { }

        internal static void SetSceneRecursive(Transform t, SceneData scene)
        {
            t.m_GameObject.m_Scene = scene;
            foreach (Transform c in t.m_Children) SetSceneRecursive(c, scene);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public int hierarchyCount
        {
            get
            {
                int n = 1;
                foreach (Transform c in m_Children) n += c.hierarchyCount;
                return n;
            }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        [Obsolete("warning use Transform.childCount instead.")]
        public int GetChildCount() { return m_Children.Count; }

        public Transform Find(string n)
        {
            if (n == null) return null;
            string[] parts = n.Split('/');
            Transform current = this;
            foreach (string part in parts)
            {
                if (part.Length == 0) continue;
                Transform next = null;
                if (part == "..") next = current.m_Parent;
                else
                {
                    foreach (Transform c in current.m_Children)
                    {
                        if (c.m_GameObject.name == part) { next = c; break; }
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        [Obsolete("FindChild has been deprecated. Use Find instead (UnityUpgradable) -> Find([mscorlib] System.String)", false)]
        public Transform FindChild(string n) { return Find(n); }

        public bool IsChildOf(Transform parent)
        {
            if (parent == null) return false;
            for (Transform t = this; t != null; t = t.m_Parent) if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        public void DetachChildren()
        {
            foreach (Transform c in m_Children.ToArray()) c.SetParent(null, true);
        }

        public int GetSiblingIndex()
        {
            if (m_Parent != null) return m_Parent.m_Children.IndexOf(this);
            GameObject go = m_GameObject;
            return go.m_Scene == null ? 0 : Math.Max(0, go.m_Scene.roots.IndexOf(go));
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null)
            {
                List<Transform> list = m_Parent.m_Children;
                int old = list.IndexOf(this);
                list.Remove(this);
                int target = Mathf.Clamp(index, 0, list.Count);
                list.Insert(target, this);
                if (old != target) Lifecycle.Send(m_Parent.m_GameObject, m => m.OnTransformChildrenChanged, false);
            }
            else if (m_GameObject.m_Scene != null)
            {
                List<GameObject> list = m_GameObject.m_Scene.roots;
                list.Remove(m_GameObject);
                list.Insert(Mathf.Clamp(index, 0, list.Count), m_GameObject);
            }
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>
        /// Loops over a copy of the child list taken when the loop starts, so reparenting or adding
        /// children inside a foreach neither skips nor adds entries here. Unity's enumerator reads
        /// the live child list by index on each step.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
    }
}
