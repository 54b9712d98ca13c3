// Stand-in for the engine's internal per-frame work (engine not available here): a hidden object whose Update advances
// playing Animations and hands finished web requests back to the frame loop's thread.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class StandInTicker : MonoBehaviour
    {
        static StandInTicker s_Instance;
        static readonly Queue<Action> s_MainThread = new Queue<Action>();
        internal static readonly List<Animation> s_Animations = new List<Animation>();

        internal static void Ensure()
        {
            if (s_Instance != null) return;
            var go = new GameObject("StandInTicker");
            go.hideFlags = HideFlags.HideInHierarchy;
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<StandInTicker>();
        }

        // Safe from any thread: the action runs in the next frame's Update.
        internal static void Post(Action action)
        {
            lock (s_MainThread) s_MainThread.Enqueue(action);
        }

        void Update()
        {
            while (true)
            {
                Action a;
                lock (s_MainThread)
                {
                    if (s_MainThread.Count == 0) break;
                    a = s_MainThread.Dequeue();
                }
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            foreach (var anim in s_Animations.ToArray())
            {
                if (anim == null) { s_Animations.Remove(anim); continue; }
                if (anim.isActiveAndEnabled) anim.Advance(Time.deltaTime);
                else { anim.Stop(); s_Animations.Remove(anim); }   // an animation stops when its object is switched off
            }
        }
    }
}
