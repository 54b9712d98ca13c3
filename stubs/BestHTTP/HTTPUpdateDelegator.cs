// Stand-in for BestHTTP's update delegator: a hidden object whose Update hands finished requests to
// their callbacks on the frame loop's thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPUpdateDelegator : MonoBehaviour
    {
        private static HTTPUpdateDelegator m_instance;
        private static readonly Queue<Action> m_finished = new Queue<Action>();

        public static void CheckInstance()
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("HTTP Update Delegator");
                go.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<HTTPUpdateDelegator>();
            }
        }

        public static void Enqueue(Action callback)
        {
            lock (m_finished)
            {
                m_finished.Enqueue(callback);
            }
        }

        void Update()
        {
            while (true)
            {
                Action callback;
                lock (m_finished)
                {
                    if (m_finished.Count == 0)
                    {
                        return;
                    }
                    callback = m_finished.Dequeue();
                }
                try
                {
                    callback();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }
}
