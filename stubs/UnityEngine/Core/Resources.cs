// Stand-in for UnityEngine (engine not available here): Resources loading with blank placeholders for editor-made content.
//
// Resources.Root: folder holding the Resources content; default: environment variable OBDAVEL_RESOURCES, else the
// folder "Resources" next to the running assembly. Settable by the player/tests.
// A prefab at path P is a blank GameObject named after P's last part. If "<Root>/P.prefab.txt" exists, each line
// names what its root carries:
//     Full.Type.Name              a component on the root (resolved by full name, else by short name, in loaded assemblies)
//     child: a/b                  a child object (path)
//     child: a/b Full.Type.Name   a child object with that component
//     size: fieldName N           arrays/lists in fields of that name (of components made for this prefab) get N placeholders
//     button: a/b Method [n]      a child (or "." for the root) with a Button whose onClick calls the public method Method
//                                 of the nearest component on it or above it that has one taking nothing, the button's
//                                 GameObject, or the int n, as a Button wired in the editor does
//     event: a/b field Method [c/d]  on a/b (or "."), the UnityEvent field of the first component that has it calls the
//                                 public method Method of the nearest other component on c/d (default a/b) or above it,
//                                 as a persistent listener wired in the editor (e.g. CommonPanelManager's enterDelegate
//                                 to a view's OnEnter); one line a listener
//     clip: a/b Name              the Animation on a/b (or ".") has its default clip named Name, as set in the editor
//     clip: a/b Name c/d 1|0      the Animation on a/b has a clip Name that turns the object c/d (a path under a/b) on (1) or
//                                 off (0) as it starts to play, as a clip made in the editor animates an active state
//     position: a/b x y           a child's local position, as laid out in the editor (where the code reads positions)
//     ref: a/b field.path c/d     on a/b (or "."), the field (a dotted path into serialized classes; the last may be field[i],
//                                 an element of an array or list) of the first
//                                 component that has it points at the object c/d (or its component of the field's type),
//                                 as one object linked to another in the editor
//     value: a/b field.path v     on a/b (or "."), the plain field (int, float, bool, string; a dotted path as in ref:, where
//                                 any part may be field[i]) of the first component that has it gets the value v, as typed
//                                 in the editor's inspector
//     inactive: a/b               the child a/b starts inactive, as saved in the editor (a row template the code clones, an
//                                 object the code turns on when needed)
//     # comment
// Editor-set fields (public or [SerializeField], of UnityEngine.Object types, arrays/lists of them) of the components
// made for placeholder content (named in the text file, or made on demand; not those the code adds itself) that are
// still null get blank placeholders: a GameObject/Transform/Component field gets a blank child
// named after the field (with that component; a child of that name the text file declares deeper, "child: a/name", when
// there is one, as the editor links it); arrays get PlaceholderArrayLength elements named field[i] (or the
// "size:" count), lists too when null (a list the code makes itself is left empty unless "size:" names it);
// other assets (Sprite, Texture2D, ...) a blank asset. transform.Find (and GetChild) on a placeholder makes a missing
// child, and GetComponent on such a blank child adds the missing component.
// Other assets loaded are blank instances named after the path; a TextAsset reads "<Root>/P.<ext>" when it exists.
// File and folder names match ignoring case.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static string s_Root;
        public static string Root
        {
            get
            {
                if (s_Root != null) return s_Root;
                var env = Environment.GetEnvironmentVariable("OBDAVEL_RESOURCES");
                return !string.IsNullOrEmpty(env) ? env : Path.Combine(Path.GetDirectoryName(typeof(Resources).Assembly.Location) ?? ".", "Resources");
            }
            set { s_Root = value; s_Cache.Clear(); }
        }
        public static int PlaceholderArrayLength = 16;

        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        internal static Object Load(string path, Type type) { return Cached(s_Cache, Root, path, type); }

        // One asset per path and kind (a prefab is shared by the GameObject, Object and component loads of its path).
        internal static Object Cached(Dictionary<string, Object> cache, string folder, string path, Type type)
        {
            bool go = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            var key = (go ? "GameObject" : type.FullName) + ":" + path;
            Object o, g;
            if (!cache.TryGetValue(key, out o) || o == null)
            {
                o = type == typeof(Object) && cache.TryGetValue("GameObject:" + path, out g) && g != null ? g : LoadFrom(folder, path, go ? typeof(GameObject) : type);
                cache[key] = o;
                if (o is GameObject) cache["GameObject:" + path] = o;
            }
            return go && type != typeof(GameObject) ? ((GameObject)o).GetComponent(type) : o;
        }
        public static ResourceRequest LoadAsync(string path)
        {
            var req = new ResourceRequest();
            req.CompleteNextFrame(() => req.m_Asset = Load(path));
            return req;
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.CompleteNextFrame(null);
            return op;
        }

        // Loads path (relative to folder; names match ignoring case) as the given type: a prefab, a text asset, or a blank asset.
        internal static Object LoadFrom(string folder, string path, Type type)
        {
            var last = Path.GetFileName(path.TrimEnd('/'));
            var dir = ResolveDir(folder, Path.GetDirectoryName(path.TrimEnd('/')));
            var files = dir == null ? new string[0] : Directory.GetFiles(dir);
            var prefab = files.FirstOrDefault(f => Same(Path.GetFileName(f), last + ".prefab.txt"));
            var data = files.FirstOrDefault(f => !f.EndsWith(".prefab.txt", StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta")
                                                 && (Same(Path.GetFileName(f), last) || Same(Path.GetFileNameWithoutExtension(f), last)));
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object) && (prefab != null || data == null))
            {
                var go = LoadPrefab(prefab, prefab != null ? Path.GetFileName(prefab).Substring(0, Path.GetFileName(prefab).Length - 11) : last);
                return type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type);
            }
            if (type == typeof(Object)) type = typeof(TextAsset);
            var asset = NewAsset(type, Path.GetFileNameWithoutExtension(last));
            if (asset is TextAsset ta && data != null) ta.m_Bytes = File.ReadAllBytes(data);
            return asset;
        }

        static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        static string ResolveDir(string folder, string rel)
        {
            if (!Directory.Exists(folder)) return null;
            var cur = folder;
            foreach (var part in (rel ?? "").Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                cur = Directory.GetDirectories(cur).OrderBy(d => Path.GetFileName(d) == part ? 0 : 1).FirstOrDefault(d => Same(Path.GetFileName(d), part));
                if (cur == null) return null;
            }
            return cur;
        }

        internal static Object NewAsset(Type type, string name)
        {
            if (type.IsAbstract || type == typeof(Object) || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        internal static GameObject NewPlaceholder(string name, bool blank)
        {
            var go = new GameObject(name, true) { m_Placeholder = true, m_Blank = blank };
            go.m_WasActive = false;
            return go;
        }

        // Above zero while components of placeholder content are made (their editor-set fields get filled); not
        // for components the code adds itself.
        internal static int s_Making;

        internal static GameObject LoadPrefab(string textFile, string name)
        {
            s_Making++;
            try { return MakePrefab(textFile, name); }
            finally { s_Making--; }
        }
        static GameObject MakePrefab(string textFile, string name)
        {
            var go = NewPlaceholder(name, false);
            go.m_IsAsset = true;
            s_Sizes = new Dictionary<string, int>();
            if (textFile == null) return go;
            var lines = File.ReadAllLines(textFile).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
            foreach (var l in lines.Where(l => l.StartsWith("size:")))
            {
                var p = l.Substring(5).Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int n;
                if (p.Length == 2 && int.TryParse(p[1], out n)) s_Sizes[p[0]] = n;
            }
            foreach (var l in lines)
            {
                if (l.StartsWith("size:") || l.StartsWith("button:") || l.StartsWith("event:") || l.StartsWith("clip:") || l.StartsWith("value:") || l.StartsWith("position:") || l.StartsWith("ref:") || l.StartsWith("inactive:")) continue;
                if (l.StartsWith("child:"))
                {
                    var p = l.Substring(6).Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    var child = go.transform.Find(p[0]).gameObject;
                    if (p.Length == 2) AddNamed(child, p[1].Trim(), textFile);
                }
                else AddNamed(go, l, textFile);
            }
            foreach (var l in lines.Where(l => l.StartsWith("clip:")))
            {
                var p = l.Substring(5).Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                var anim = p.Length != 2 && p.Length != 4 ? null : (p[0] == "." ? go : go.transform.Find(p[0]).gameObject).FindComponent(typeof(Animation)) as Animation;
                if (anim == null) { Debug.LogError(textFile + ": no Animation for " + l.Substring(5).Trim()); continue; }
                if (p.Length == 2) anim.m_Clip = new AnimationClip { name = p[1] };
                else anim.GetClip(p[1]).m_Actives.Add(new KeyValuePair<string, bool>(p[2], p[3] == "1"));
            }
            foreach (var l in lines.Where(l => l.StartsWith("position:")))
            {
                var p = l.Substring(9).Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                go.transform.Find(p[0]).localPosition = new Vector3(float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture), 0);
            }
            foreach (var l in lines.Where(l => l.StartsWith("ref:")))
            {
                var p = l.Substring(4).Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                var target = p.Length != 3 ? null : p[2] == "." ? go : go.transform.Find(p[2]).gameObject;
                if (target == null || !Assign(p[0] == "." ? go : go.transform.Find(p[0]).gameObject, p[1].Split('.'),
                        ft => ft == typeof(GameObject) ? target : ft == typeof(Transform) ? target.transform : (object)target.GetComponent(ft)))
                    Debug.LogError(textFile + ": cannot link " + l.Substring(4).Trim());
            }
            foreach (var l in lines.Where(l => l.StartsWith("value:")))
            {
                var p = l.Substring(6).Trim().Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length != 3 || !Assign(p[0] == "." ? go : go.transform.Find(p[0]).gameObject, p[1].Split('.'),
                        ft => Convert.ChangeType(p[2], ft, System.Globalization.CultureInfo.InvariantCulture)))
                    Debug.LogError(textFile + ": cannot set " + l.Substring(6).Trim());
            }
            foreach (var l in lines.Where(l => l.StartsWith("button:")))
            {
                var p = l.Substring(7).Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                var holder = p.Length < 2 ? null : p[0] == "." ? go : go.transform.Find(p[0]).gameObject;
                var call = holder == null ? null : PersistentCallFor(holder, p[1], p.Length > 2 ? p[2] : null);
                if (call == null) { Debug.LogError(textFile + ": no component above the button with a method " + l.Substring(7).Trim()); continue; }
                (holder.FindComponent(typeof(UI.Button)) as UI.Button ?? holder.AddComponent<UI.Button>()).onClick.AddPersistentCall(call);
            }
            foreach (var l in lines.Where(l => l.StartsWith("event:")))
            {
                var p = l.Substring(6).Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                var holder = p.Length < 3 ? null : p[0] == "." ? go : go.transform.Find(p[0]).gameObject;
                var owner = holder == null ? null : holder.m_Components.FirstOrDefault(c => typeof(Events.UnityEventBase).IsAssignableFrom(c.GetType().GetField(p[1])?.FieldType ?? typeof(void)));
                var call = owner == null ? null : PersistentCallFor(p.Length > 3 ? go.transform.Find(p[3]).gameObject : holder, p[2], null, owner);
                if (call == null) { Debug.LogError(textFile + ": no event and method for " + l.Substring(6).Trim()); continue; }
                var field = owner.GetType().GetField(p[1]);
                if (field.GetValue(owner) == null) field.SetValue(owner, Activator.CreateInstance(field.FieldType));
                ((Events.UnityEventBase)field.GetValue(owner)).AddPersistentCall(call);
            }
            foreach (var l in lines.Where(l => l.StartsWith("inactive:")))
                go.transform.Find(l.Substring(9).Trim()).gameObject.SetActive(false);
            s_Sizes = new Dictionary<string, int>();
            return go;
        }

        // The nearest component, on the button's object or above it, with a public method of that name that takes
        // nothing, the button's own GameObject, or the int given after it.
        static Events.UnityEventBase.PersistentCall PersistentCallFor(GameObject holder, string method, string intArgument, Component except = null)
        {
            for (var t = holder.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.m_Components.Where(x => x != except))
                    foreach (var m in c.GetType().GetMethods().Where(x => x.Name == method))
                    {
                        var ps = m.GetParameters();
                        if (ps.Length == 0 && intArgument == null) return new Events.UnityEventBase.PersistentCall { target = c, method = method };
                        if (ps.Length == 1 && intArgument == null && ps[0].ParameterType == typeof(GameObject))
                            return new Events.UnityEventBase.PersistentCall { target = c, method = method, objectArgument = holder, hasArgument = true };
                        if (ps.Length == 1 && intArgument != null && ps[0].ParameterType == typeof(int))
                            return new Events.UnityEventBase.PersistentCall { target = c, method = method, intArgument = int.Parse(intArgument), hasArgument = true };
                    }
            return null;
        }

        // The field at a dotted path into serialized classes (any part may be field[i], an element of an array or list made
        // for the prefab), on the first component of holder that has its first field, gets what value gives for the field's
        // (or element's) type; false where the path or the value is missing.
        static bool Assign(GameObject holder, string[] fields, Func<Type, object> value)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            object owner = holder.m_Components.FirstOrDefault(c => c.GetType().GetField(fields[0].Split('[')[0], all) != null);
            for (int i = 0; owner != null; i++)
            {
                var part = fields[i].Split('[', ']');
                var f = owner.GetType().GetField(part[0], all);
                if (f == null) return false;
                if (i < fields.Length - 1) { owner = part.Length > 1 ? ((IList)f.GetValue(owner))[int.Parse(part[1])] : f.GetValue(owner); continue; }
                var ft = part.Length == 1 ? f.FieldType : f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
                var v = value(ft);
                if (part.Length == 1) f.SetValue(owner, v);
                else ((IList)f.GetValue(owner))[int.Parse(part[1])] = v;
                return v != null;
            }
            return false;
        }

        static void AddNamed(GameObject go, string typeName, string textFile)
        {
            var t = FindType(typeName);
            if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError(textFile + ": no component type " + typeName); return; }
            if (go.FindComponent(t) == null) go.AddComponent(t);
        }

        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            Type t;
            if (s_Types.TryGetValue(name, out t)) return t;
            var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } });
            t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            s_Types[name] = t;
            return t;
        }

        // ---- editor-set fields of components on placeholders
        static Dictionary<string, int> s_Sizes = new Dictionary<string, int>();
        static readonly List<Type> s_Filling = new List<Type>();

        // A component type already being filled further up (a field of its own type) is left as it is.
        internal static void FillPlaceholderFields(Component c)
        {
            if (s_Filling.Contains(c.GetType()) || s_Filling.Count > 3) return;
            s_Filling.Add(c.GetType());
            try
            {
                for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    if (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")) FillFields(c, t, c.gameObject, "", 0);
            }
            finally { s_Filling.RemoveAt(s_Filling.Count - 1); }
        }

        // Serializable plain classes ([Serializable], not engine or System types) are made and filled too, as the
        // editor serializes them inline; their blanks are named "field.member".
        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System") && !(t.Namespace ?? "").StartsWith("UnityEngine") && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static object Element(GameObject owner, Type et, string name, int depth)
        {
            if (typeof(Object).IsAssignableFrom(et)) return Blank(owner, et, name);
            var o = Activator.CreateInstance(et);
            FillFields(o, et, owner, name + ".", depth + 1);
            return o;
        }

        static void FillFields(object target, Type t, GameObject owner, string prefix, int depth)
        {
            if (depth > 3) return;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                var ft = f.FieldType;
                var cur = f.GetValue(target);
                var name = prefix + f.Name;
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if ((cur as Object) == null) f.SetValue(target, Blank(owner, ft, name));
                }
                else if (IsPlainSerializable(ft))
                {
                    if (cur == null) f.SetValue(target, Element(owner, ft, name, depth));
                    else FillFields(cur, ft, owner, name + ".", depth + 1);
                }
                else if (ft.IsArray && (typeof(Object).IsAssignableFrom(ft.GetElementType()) || IsPlainSerializable(ft.GetElementType())))
                {
                    if (cur == null || ((Array)cur).Length == 0)
                    {
                        // Arrays of plain classes get elements only where "size:" names them (else empty, as Unity leaves them).
                        bool plain = !typeof(Object).IsAssignableFrom(ft.GetElementType());
                        var a = Array.CreateInstance(ft.GetElementType(), plain && !s_Sizes.ContainsKey(f.Name) ? 0 : Size(f.Name));
                        for (int i = 0; i < a.Length; i++) a.SetValue(Element(owner, ft.GetElementType(), name + "[" + i + "]", depth), i);
                        f.SetValue(target, a);
                    }
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)
                    && (typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]) || IsPlainSerializable(ft.GetGenericArguments()[0])))
                {
                    if (cur == null || ((IList)cur).Count == 0 && s_Sizes.ContainsKey(f.Name))
                    {
                        var l = (IList)(cur ?? Activator.CreateInstance(ft));
                        for (int i = 0, n = Size(f.Name); i < n; i++) l.Add(Element(owner, ft.GetGenericArguments()[0], name + "[" + i + "]", depth));
                        f.SetValue(target, l);
                    }
                }
            }
        }

        static Transform Declared(Transform t, string name)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                var c = t.GetChild(i);
                var found = c.name == name ? c : Declared(c, name);
                if (found != null) return found;
            }
            return null;
        }

        static int Size(string field) { int n; return s_Sizes.TryGetValue(field, out n) ? n : PlaceholderArrayLength; }

        static Object Blank(GameObject owner, Type type, string name)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract && type != typeof(Component)) return null;
                // A child the prefab's text declares deeper ("child: a/name") is the one the editor linked; else a direct child.
                var child = (Declared(owner.transform, name) ?? owner.transform.Find(name)).gameObject;
                if (type == typeof(GameObject)) return child;
                if (type == typeof(Component) || typeof(Transform).IsAssignableFrom(type)) return child.transform;
                return child.GetComponent(type);
            }
            return NewAsset(type, name);
        }
    }
}
