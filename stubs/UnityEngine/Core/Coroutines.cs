// Stand-in for UnityEngine (engine not available here): coroutines and yield instructions, AsyncOperation and its requests.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // Completed by the engine stand-in (loads finish over frames); isDone turns true once Complete runs.
    public class AsyncOperation : YieldInstruction
    {
        bool m_Done;
        public bool isDone { get { return m_Done; } }
        internal void Complete()
        {
            if (m_Done) return;
            m_Done = true;
        }
        // Completes at the start of the next frame, after work (if any) has run.
        internal void CompleteNextFrame(Action work) { EngineLoop.NextFrame(() => { work?.Invoke(); Complete(); }); }
    }
    public class ResourceRequest : AsyncOperation { internal Object m_Asset; public Object asset { get { return m_Asset; } } }
    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }
    public class AssetBundleCreateRequest : AsyncOperation { internal AssetBundle m_Bundle; public AssetBundle assetBundle { get { return m_Bundle; } } }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        double m_WaitUntil;
        int m_YieldFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner; m_Root = routine; m_MethodName = methodName;
            m_Stack.Push(routine);
            EngineLoop.s_Coroutines.Add(this);
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Stack.Clear();
            m_Owner.m_Coroutines.Remove(this);
            EngineLoop.s_Coroutines.Remove(this);
        }

        // Whether the coroutine may go on in this phase of the frame.
        internal bool Ready(bool endOfFrame)
        {
            if (m_Done) return false;
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || m_YieldFrame >= Time.frameCount) return false;
            if (m_Wait is WaitForSeconds) return Time.s_Time >= m_WaitUntil;
            if (m_Wait is Coroutine c) return c.m_Done;
            if (m_Wait is AsyncOperation op) return op.isDone;
            // Any other yield, WaitForFixedUpdate included, resumes as yield null does: in the
            // coroutine pass after Update of a later frame. Unity resumes a WaitForFixedUpdate
            // right after the physics step instead.
            return true;
        }

        internal void Step(bool endOfFrame)
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_Done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = cur;
                m_YieldFrame = Time.frameCount;
                if (cur is WaitForSeconds ws) m_WaitUntil = Time.s_Time + ws.m_Seconds;
                return;
            }
        }
    }
}
