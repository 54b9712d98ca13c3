// Stand-in for UnityEngine (engine not available here): the frame loop that runs MonoBehaviour messages, coroutines, Invoke and Destroy.
//
// The host (player, tests) drives it:
//   EngineLoop.RunFrame()            one frame: Time advances by FrameSeconds (× Time.timeScale for Time.time/deltaTime);
//                                    pending scene loads and next-frame work, Start, FixedUpdate, Update, due Invokes,
//                                    coroutines (yield null / WaitForSeconds / AsyncOperation / Coroutine), LateUpdate,
//                                    WaitForEndOfFrame coroutines, then due Destroys.
//   EngineLoop.RunFrames(n)          n frames.
//   EngineLoop.RunFor(seconds)       frames until that much unscaled time has passed.
//   EngineLoop.FrameSeconds          simulated length of a frame (default 1/30 s).
//   EngineLoop.ApplicationPause(b) / ApplicationFocus(b)  send OnApplicationPause/OnApplicationFocus to all active scripts.
//   EngineLoop.QuitRequested         set by Application.Quit.
//   EngineLoop.RootObjects           the live root objects of all loaded scenes (for the host's "tree").
// Exceptions thrown by a message are logged with Debug.LogException and the loop goes on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameSeconds = 1f / 30f;
        public static bool QuitRequested;

        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static List<Action> s_NextFrame = new List<Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();

        class Invocation { public MonoBehaviour Target; public string Method; public double At; public float Repeat; }

        public static GameObject[] RootObjects
        {
            get { return GameObject.s_All.Where(g => g.m_Transform.m_Parent == null && !g.m_IsAsset && !g.m_Destroyed).ToArray(); }
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }
        public static void RunFor(float seconds)
        {
            double end = Time.s_UnscaledTime + seconds - FrameSeconds * 0.001;
            do RunFrame(); while (Time.s_UnscaledTime < end);
        }

        public static void RunFrame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameSeconds;
            Time.s_UnscaledTime += FrameSeconds;
            Time.deltaTime = FrameSeconds * Time.timeScale;
            Time.s_Time += Time.deltaTime;

            var work = s_NextFrame; s_NextFrame = new List<Action>();
            foreach (var a in work) Guard(a);

            var live = s_Behaviours.ToArray();
            foreach (var mb in live)
                if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled && !mb.m_Destroyed) { mb.m_Started = true; Send(mb, "Start"); }
            // FixedUpdate runs exactly once per frame here, just before Update, whatever
            // FrameSeconds is. Unity runs it zero or more times per frame on its fixed timestep
            // (Time.fixedDeltaTime) instead.
            Broadcast(live, "FixedUpdate");
            Broadcast(live, "Update");

            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.Target.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                if (Time.s_Time < inv.At) continue;
                if (inv.Repeat >= 0) inv.At += Math.Max(inv.Repeat, FrameSeconds); else s_Invokes.Remove(inv);
                var mi = FindMethod(inv.Target.GetType(), inv.Method, null);
                if (mi == null || mi.GetParameters().Length != 0) Debug.LogError("Trying to Invoke method: " + inv.Target.GetType().Name + "." + inv.Method + " couldn't be called.");
                else Call(inv.Target, mi, null);
            }

            foreach (var co in s_Coroutines.ToArray()) if (co.Ready(false)) co.Step(false);
            Broadcast(s_Behaviours.ToArray(), "LateUpdate");
            foreach (var co in s_Coroutines.ToArray()) if (co.Ready(true)) co.Step(true);

            foreach (var d in s_Destroys.ToArray())
                if (d.Value <= Time.s_Time) { s_Destroys.Remove(d); DestroyNow(d.Key); }
        }

        public static void ApplicationPause(bool paused) { SendAll("OnApplicationPause", paused); }
        public static void ApplicationFocus(bool focus) { SendAll("OnApplicationFocus", focus); }
        static void SendAll(string message, object arg)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.isActiveAndEnabled && !mb.m_Destroyed)
                {
                    var mi = FindMethod(mb.GetType(), message, arg);
                    if (mi != null) Call(mb, mi, ArgsFor(mi, arg));
                }
        }

        static void Broadcast(MonoBehaviour[] live, string message)
        {
            foreach (var mb in live)
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Send(mb, message);
        }

        internal static void NextFrame(Action a) { s_NextFrame.Add(a); }
        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // ---- messages by reflection
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            var key = (type, name, arg == null);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          .Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
                found = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && arg != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                        ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0)
                        ?? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && arg == null);
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }
        // Arguments for a message method: none, or the value (the parameter type's default when the value is null).
        internal static object[] ArgsFor(MethodInfo mi, object value)
        {
            var ps = mi.GetParameters();
            if (ps.Length == 0) return null;
            var t = ps[0].ParameterType;
            return new[] { value ?? (t.IsValueType ? Activator.CreateInstance(t) : null) };
        }
        internal static void Send(MonoBehaviour mb, string message)
        {
            var mi = FindMethod(mb.GetType(), message, null);
            if (mi != null && mi.GetParameters().Length == 0) Call(mb, mi, null);
        }
        internal static object Call(object target, MethodInfo mi, object[] args)
        {
            try { return mi.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // ---- lifecycle
        internal static void Register(MonoBehaviour mb) { s_Behaviours.Add(mb); }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                Send(mb, "OnEnable");
            }
        }
        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy || !mb.m_Awoken) return;
            if (mb.enabled) AwakeAndEnable(mb); else Disable(mb);
        }

        // Applies a change of active state to go and its children: Awake/OnEnable or OnDisable (and coroutines stop).
        internal static void RefreshActivation(GameObject go)
        {
            foreach (var g in go.SelfAndDescendants().ToArray())
            {
                if (g.m_Destroyed) continue;
                bool now = g.activeInHierarchy;
                if (now == g.m_WasActive) continue;
                g.m_WasActive = now;
                foreach (var c in g.m_Components.ToArray())
                {
                    if (g.activeInHierarchy != now) break;
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    if (now) AwakeAndEnable(mb);
                    else { Disable(mb); mb.StopAllCoroutines(); }
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            s_Invokes.Add(new Invocation { Target = mb, Method = method, At = Time.s_Time + delay, Repeat = repeat });
        }

        // ---- destruction
        internal static void ScheduleDestroy(Object obj, float delay) { s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (go != null)
            {
                var all = go.SelfAndDescendants().ToArray();
                var scripts = all.SelectMany(g => g.m_Components).OfType<MonoBehaviour>().ToArray();
                foreach (var mb in scripts) Disable(mb);
                foreach (var mb in scripts) if (mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
                if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components.ToArray()) Forget(c);
                    g.m_Destroyed = true;
                    GameObject.s_All.Remove(g);
                }
            }
            else if (comp != null)
            {
                if (comp is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                }
                comp.m_GameObject?.m_Components.Remove(comp);
                Forget(comp);
            }
            else obj.m_Destroyed = true;
        }
        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                s_Behaviours.Remove(mb);
                s_Invokes.RemoveAll(i => ReferenceEquals(i.Target, mb));
            }
        }
    }
}
