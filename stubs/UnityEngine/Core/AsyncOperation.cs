// Stand-in for the Unity engine: AsyncOperation and ResourceRequest (complete on a later frame).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private float m_Progress;
        private bool m_IsDone;
        private Action<AsyncOperation> m_Completed;

        public AsyncOperation() { allowSceneActivation = true; }

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_Progress; } }
        /// <summary>
        /// The priority is stored but never changes the order in which pending operations finish
        /// here; Unity uses it to order queued async operations.
        /// </summary>
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone) { if (value != null) value(this); }
                else m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        internal void SetProgress(float value) { m_Progress = value; }

        // Operations that finish on the next frame (the engine never completes them at once).
        private static readonly System.Collections.Generic.List<KeyValuePair> s_NextFrame = new System.Collections.Generic.List<KeyValuePair>();

        private struct KeyValuePair
        {
            public AsyncOperation Operation;
            public Action Finish;
            public int Frame;
        }

        internal void CompleteNextFrame(Action finish)
        {
            s_NextFrame.Add(new KeyValuePair { Operation = this, Finish = finish, Frame = Time.frameCount });
        }

        internal static void ProcessNextFrame()
        {
            if (s_NextFrame.Count == 0) return;
            KeyValuePair[] due = s_NextFrame.FindAll(p => p.Frame < Time.frameCount).ToArray();
            s_NextFrame.RemoveAll(p => p.Frame < Time.frameCount);
            foreach (KeyValuePair p in due)
            {
                if (p.Finish != null)
                {
                    try { p.Finish(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                p.Operation.Complete();
            }
        }

        internal static void ClearPending() { s_NextFrame.Clear(); }

        internal void Complete()
        {
            if (m_IsDone) return;
            m_Progress = 1f;
            m_IsDone = true;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            if (handlers != null)
            {
                try { handlers(this); }
                catch (Exception e) { Debug.LogException(e); }
            }
            Coroutines.ResumeWaiters(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }
}
