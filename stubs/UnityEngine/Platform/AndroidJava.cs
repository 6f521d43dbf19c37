// Stand-in for the Unity engine: Android Java bridge (no Java VM here: calls do nothing; a call that answers a Java
// object answers a handle that stands for it, other answers are defaults).
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        internal AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(); }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(); }
        public FieldType Get<FieldType>(string fieldName) { return Answer<FieldType>(); }
        public void Set<FieldType>(string fieldName, FieldType val) { }
        public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(); }
        public void Dispose() { }

        private static T Answer<T>()
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
        }
        public override string ToString() { return m_ClassName ?? base.ToString(); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
