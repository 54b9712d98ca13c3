// Stand-in for UnityEngine's legacy Animation (engine not available here): clips with events, states with time/speed/wrap mode,
// advanced by the frame loop; an event calls its function on the object (SendMessage) when play reaches its time.
// Clips are editor content: a clip the code names that is not there yet is a blank clip (length 0, no curves); a prefab
// text's "clip:" line gives one its curves on objects' active states, which take their values as the clip starts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = string.Empty;
        public float time { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        internal float m_Length;
        // Objects (paths under the animated one) the clip turns on or off.
        internal readonly List<KeyValuePair<string, bool>> m_Actives = new List<KeyValuePair<string, bool>>();

        public AnimationClip() { }

        public float length { get { return m_Length; } }

        // A copy, as in the engine: changes are kept only by assigning the array back.
        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); Sort(); }
        }

        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); Sort(); }

        // A blank clip has no curves, so sampling changes nothing on the object.
        public void SampleAnimation(GameObject go, float time) { }

        void Sort()
        {
            var sorted = new List<AnimationEvent>(m_Events);
            m_Events.Clear();
            foreach (var e in sorted)
            {
                int i = m_Events.FindLastIndex(x => x.time <= e.time);
                m_Events.Insert(i + 1, e);
            }
        }
        internal List<AnimationEvent> EventList { get { return m_Events; } }
    }

    public sealed class AnimationState
    {
        internal readonly Animation m_Owner;
        internal bool m_Playing;
        internal float m_Time;
        internal bool m_Started;

        internal AnimationState(Animation owner, AnimationClip clip) { m_Owner = owner; this.clip = clip; }

        public AnimationClip clip { get; private set; }
        public float length { get { return clip.length; } }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; } = WrapMode.Default;
        public float normalizedTime
        {
            get { return clip.length > 0f ? m_Time / clip.length : 0f; }
            set { m_Time = value * clip.length; }
        }

        internal WrapMode Effective
        {
            get
            {
                var w = wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode;
                return w == WrapMode.Default ? WrapMode.Once : w;
            }
        }
    }

    public sealed class Animation : Behaviour
    {
        internal AnimationClip m_Clip;   // the default clip (editor content): a blank one named after the object
        readonly List<AnimationState> m_States = new List<AnimationState>();
        readonly Queue<AnimationState> m_Queued = new Queue<AnimationState>();
        WrapMode m_WrapMode = WrapMode.Default;

        public AnimationClip clip
        {
            get
            {
                if (m_Clip == null) m_Clip = new AnimationClip { name = gameObject.name };
                return m_Clip;
            }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; foreach (var s in m_States) s.wrapMode = value; }
        }

        public AnimationState this[string name] { get { return State(name); } }

        public AnimationClip GetClip(string name) { return State(name).clip; }

        public bool isPlaying { get { return m_States.Exists(s => s.m_Playing); } }
        public bool IsPlaying(string name) { var s = Find(name); return s != null && s.m_Playing; }

        public bool Play() { return Play(clip.name); }

        // Others stop; the state plays on from its time (0 once stopped, or where the code set it).
        public bool Play(string animation)
        {
            var st = State(animation);
            foreach (var s in m_States) if (s != st) Halt(s);
            m_Queued.Clear();
            Begin(st);
            return true;
        }

        void Begin(AnimationState st)
        {
            if (!st.m_Playing) st.m_Started = false;
            st.m_Playing = true;
            if (!StandInTicker.s_Animations.Contains(this)) StandInTicker.s_Animations.Add(this);
            StandInTicker.Ensure();
        }

        // Starts once everything playing now has finished.
        public AnimationState PlayQueued(string animation)
        {
            var st = State(animation);
            if (isPlaying) m_Queued.Enqueue(st); else Play(animation);
            return st;
        }

        public void Stop() { foreach (var s in m_States) Halt(s); m_Queued.Clear(); }
        public void Stop(string name) { var s = Find(name); if (s != null) Halt(s); }

        static void Halt(AnimationState s) { s.m_Playing = false; s.m_Time = 0f; s.m_Started = false; }

        AnimationState Find(string name)
        {
            if (m_Clip != null && m_Clip.name == name && !m_States.Exists(s => s.clip == m_Clip))
                m_States.Add(new AnimationState(this, m_Clip));
            return m_States.Find(s => s.clip.name == name);
        }

        AnimationState State(string name)
        {
            var st = Find(name);
            if (st == null)
            {
                st = new AnimationState(this, new AnimationClip { name = name });
                m_States.Add(st);
            }
            return st;
        }

        // One frame of play: events whose time is passed fire in order; a clip that reaches its end stops
        // (Once) or starts over (Loop). Queued clips start when all have stopped.
        internal void Advance(float dt)
        {
            foreach (var st in m_States.ToArray())
            {
                if (!st.m_Playing) continue;
                float len = st.clip.length;
                float from = st.m_Time;
                bool first = !st.m_Started;
                if (first) foreach (var a in st.clip.m_Actives) transform.Find(a.Key).gameObject.SetActive(a.Value);
                st.m_Started = true;
                float to = from + dt * st.speed;
                var mode = st.Effective;
                if (len <= 0f)
                {
                    if (first) Fire(st, 0f, 0f, true);
                    if (mode == WrapMode.Once) Halt(st);
                    continue;
                }
                if (mode == WrapMode.Loop)
                {
                    while (to >= len && st.m_Playing)
                    {
                        Fire(st, from, len, first);
                        from = 0f; first = true; to -= len;
                    }
                    if (!st.m_Playing) continue;
                    Fire(st, from, to, first);
                    st.m_Time = to;
                }
                else
                {
                    float end = to < len ? to : len;
                    Fire(st, from, end, first);
                    if (!st.m_Playing) continue;
                    st.m_Time = end;
                    if (to >= len) Halt(st);
                }
            }
            if (!isPlaying)
            {
                if (m_Queued.Count > 0) Begin(m_Queued.Dequeue());
                else StandInTicker.s_Animations.Remove(this);
            }
        }

        // Events in (from, upTo], or [from, upTo] on the first step of a play.
        void Fire(AnimationState st, float from, float upTo, bool withStart)
        {
            foreach (var e in st.clip.EventList.ToArray())
            {
                if (e.time < from || (e.time == from && !withStart) || e.time > upTo) continue;
                if (gameObject == null || !gameObject.activeInHierarchy) return;
                gameObject.SendMessage(e.functionName, null, SendMessageOptions.RequireReceiver);
            }
        }
    }
}
