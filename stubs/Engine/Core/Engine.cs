// The engine stand-in's own loop (stands in for the Unity player loop): the live objects, the message order,
// coroutines, Invoke, destruction, Instantiate's copy and the blank placeholders a scene or prefab would fill.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public readonly string method; public float at; public readonly float repeat;
            public Invocation(string method, float at, float repeat) { this.method = method; this.at = at; this.repeat = repeat; }
        }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        private static List<MonoBehaviour> pendingAwake;
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Exceptions thrown by game scripts; each is also printed, and the frame goes on as in Unity.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        internal static void Register(GameObject g) { if (pendingAsset == 0) objects.Add(g); else g.isAsset = true; }
        private static int pendingAsset;

        public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }
        /// <summary>Live components of scene objects, active or not.</summary>
        public static IEnumerable<T> AllComponents<T>() { return SceneObjects().SelectMany(g => g.components.OfType<T>()); }
        /// <summary>Components of active scene objects that are enabled (or cannot be disabled).</summary>
        public static IEnumerable<T> ActiveComponents<T>()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>())
                .Where(c => !(c is Behaviour b) || b.enabled);
        }
        internal static IEnumerable<GameObject> Hierarchy(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.transform.children.ToList())
                foreach (GameObject x in Hierarchy(c.gameObject)) yield return x;
        }
        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && !b.destroyed).ToList();
        }

        /// <summary>Runs a Unity message on one component, if it declares it; an exception is logged, as Unity does.</summary>
        public static object Call(Component c, string method, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }
        internal static void LogException(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= argCount)
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            return methods[key] = found;
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour m)) return;
            if (pendingAwake != null || c.gameObject.isAsset) { pendingAwake?.Add(m); return; }
            if (c.gameObject.activeInHierarchy) Wake(m);
        }
        private static void Wake(MonoBehaviour m)
        {
            if (m.destroyed || !m.gameObject.activeInHierarchy) return;
            if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
            if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
        }
        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            if (g.isAsset) return;
            foreach (MonoBehaviour m in Hierarchy(g).Where(x => x == g || x.activeSelf).SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList())
            {
                if (nowActive) Wake(m);
                else
                {
                    m.StopAllCoroutines();
                    if (m.awoken && m.enabled) Call(m, "OnDisable");
                }
            }
        }

        /// <summary>Builds objects without waking them; EndLoad fills placeholders, then runs Awake and OnEnable.</summary>
        public static void BeginLoad() { pendingAwake = new List<MonoBehaviour>(); }
        public static void EndLoad()
        {
            List<MonoBehaviour> list = pendingAwake;
            pendingAwake = null;
            foreach (MonoBehaviour m in list.ToList()) FillPlaceholders(m, 0);
            foreach (MonoBehaviour m in list) Wake(m);
        }

        // ---- the frame ----
        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void RunSeconds(float seconds) { RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 0.001f))); }

        public static void Frame()
        {
            SceneManager.ProcessPending();
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            // Runs FixedUpdate and one physics step exactly once per frame, followed by one
            // Update. Unity instead runs FixedUpdate zero or more times per frame, as the elapsed
            // time demands.
            foreach (MonoBehaviour b in Behaviours()) Call(b, "FixedUpdate");
            Physics.RunStep(Time.fixedDeltaTime);
            foreach (MonoBehaviour b in Behaviours()) if (b.started) Call(b, "Update");
            // As in Unity, Invoke still runs on an inactive object; coroutines stop with it.
            foreach (MonoBehaviour b in objects.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                foreach (Invocation i in b.invokes.Where(i => i.at <= Time.time + 1e-4f).ToList())
                {
                    if (b.destroyed) break;
                    if (i.repeat < 0f) b.invokes.Remove(i); else i.at += Mathf.Max(i.repeat, Time.fixedDeltaTime);
                    Call(b, i.method);
                }
                foreach (Coroutine c in b.coroutines.ToList()) if (!(c.waitFor is WaitForEndOfFrame)) Step(c, true);
            }
            foreach (MonoBehaviour b in Behaviours()) if (b.started) Call(b, "LateUpdate");
            foreach (MonoBehaviour b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                foreach (Coroutine c in b.coroutines.Where(c => c.waitFor is WaitForEndOfFrame).ToList()) Step(c, true);
            foreach (KeyValuePair<Object, float> d in toDestroy.Where(d => d.Value <= Time.time + 1e-4f).ToList())
            {
                toDestroy.Remove(d);
                DestroyNow(d.Key);
            }
            Time.Advance();
        }

        /// <summary>Moves a coroutine on when what it waits for is done.</summary>
        internal static void Step(Coroutine c, bool resuming)
        {
            if (c.done) return;
            if (resuming && !Ready(c)) return;
            c.waitFor = null;
            while (c.stack.Count > 0)
            {
                bool more;
                IEnumerator top = c.stack.Peek();
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); more = false; c.stack.Clear(); break; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y ?? new object();
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
            c.done = true;
            c.owner.coroutines.Remove(c);
        }
        private static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case WaitForSeconds _: return Time.time + 1e-4f >= c.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float t) { toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (GameObject x in Hierarchy(g).Reverse().ToList()) foreach (Component c in x.components.ToList()) DestroyComponent(c);
                g.transform.parent?.children.Remove(g.transform);
                foreach (GameObject x in Hierarchy(g).ToList()) { x.destroyed = true; objects.Remove(x); }
            }
            else if (obj is Component c) { if (c is Transform) DestroyNow(c.gameObject); else { DestroyComponent(c); c.gameObject.components.Remove(c); } }
            else obj.destroyed = true;
        }
        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                m.invokes.Clear();
                if (m.awoken && m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnDisable");
                if (m.awoken) Call(m, "OnDestroy");
            }
            c.destroyed = true;
        }
        internal static void DestroyScene()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.transform.root.gameObject.dontDestroy).ToList()) DestroyNow(g);
            toDestroy.RemoveAll(d => !d.Key);
        }

        /// <summary>Drops every object and pending call (a fresh engine, for tests).</summary>
        public static void Reset()
        {
            // Components too, so that what a script kept of the old engine (a singleton) reads as destroyed.
            foreach (GameObject g in objects.ToList()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects.Clear(); toDestroy.Clear(); errors.Clear();
            SceneManager.Reset();
            Time.Reset();
            Random.Reset();
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            // Any other Object is copied with MemberwiseClone, so its reference-type fields stay
            // shared with the original. Unity's Instantiate instead rebuilds the copy from the
            // serialized data, which gives the copy its own arrays and lists.
            if (!(original is GameObject) && !(original is Component)) return (Object)original.MemberwiseCopy();
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<MonoBehaviour> created = new List<MonoBehaviour>();
            bool wasLoading = pendingAwake != null;
            if (!wasLoading) pendingAwake = new List<MonoBehaviour>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> p in map.ToList())
                if (p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition; t.localRotation = source.transform.localRotation; t.localScale = source.transform.localScale;
            if (parent != null) t.SetParent(parent, worldPositionStays && !position.HasValue);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            if (!wasLoading) { List<MonoBehaviour> list = pendingAwake; pendingAwake = null; foreach (MonoBehaviour m in list) Wake(m); }
            return original is GameObject ? copy : (Object)map[original];
        }
        private static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(s.name) { layer = s.layer, tag = s.tag, selfActive = s.selfActive };
            map[s] = g; map[s.transform] = g.transform;
            ((RectTransform)g.transform).sizeDelta = ((RectTransform)s.transform).sizeDelta;
            foreach (Component c in s.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g; g.components.Add(n); map[c] = n;
                if (n is Behaviour nb) nb.enabled = ((Behaviour)c).enabled;
                Added(n);
            }
            foreach (Transform child in s.transform.children)
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.SetParent(g.transform, false);
                cg.transform.localPosition = child.localPosition; cg.transform.localRotation = child.localRotation; cg.transform.localScale = child.localScale;
            }
            return g;
        }
        private static bool IsEngineType(Type t) { return t.Assembly == typeof(Engine).Assembly; }
        private static IEnumerable<FieldInfo> Fields(Type type, bool serializedOnly)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!serializedOnly || IsEngineType(t) || (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))))
                        yield return f;
        }
        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType(), true)) f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
        }
        private static object CopyValue(object v, Type declared, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type type = v.GetType();
            // A UnityEvent, or a subclass of one, comes back as a new empty event, so the clone
            // loses the original's listeners. Unity copies an event's persistent listeners into
            // the clone.
            if (type.Namespace == "UnityEngine.Events" || (type.BaseType?.Namespace == "UnityEngine.Events")) return Activator.CreateInstance(type);
            if (v is Array a)
            {
                Array n = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), type.GetElementType(), map), i);
                return n;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(type);
                foreach (object x in (IList)v) n.Add(CopyValue(x, type.GetGenericArguments()[0], map));
                return n;
            }
            // Structs are returned as they are. A delegate, or an instance of a class not marked
            // Serializable, is shared with the original. Unity does not serialize such a field, so
            // in Unity the clone keeps only what the field initializer gives it.
            if (type.IsValueType || !type.IsSerializable || typeof(Delegate).IsAssignableFrom(type)) return v;
            object copy = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map));
            return copy;
        }

        // ---- placeholders ----
        /// <summary>Gives each empty serialized reference of a game component what a scene would have held: the scene's
        /// own object of that type or name, else a blank placeholder of the field's type.</summary>
        internal static void FillPlaceholders(Component c, int depth)
        {
            if (IsEngineType(c.GetType()) || depth > 2) return;
            foreach (FieldInfo f in Fields(c.GetType(), true))
            {
                if (f.IsInitOnly) continue;
                Type ft = f.FieldType;
                object value = f.GetValue(c);
                if (value == null && ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (value == null && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft != typeof(string)
                    && !typeof(Delegate).IsAssignableFrom(ft) && ((ft.IsSerializable && ft.Namespace?.StartsWith("System") != true) || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))))
                    f.SetValue(c, Activator.CreateInstance(ft, true));
                else if (typeof(Object).IsAssignableFrom(ft) && (Object)value == null && !Unassigned(c.GetType(), f.Name))
                    f.SetValue(c, PrefabField(c.GetType(), f.Name, ft) ?? Placeholder(c, f.Name, ft, depth));
            }
        }
        /// <summary>Fields ("Type.field") that scenes and prefabs leave empty for the game to set (filled by the host's scene table).</summary>
        public static readonly HashSet<string> unassigned = new HashSet<string>();
        private static bool Unassigned(Type owner, string field)
        {
            for (Type t = owner; t != null; t = t.BaseType) if (unassigned.Contains(t.Name + "." + field)) return true;
            return false;
        }
        /// <summary>Prefabs that a scene's fields hold, by "Type.field" (filled by the host's scene table).</summary>
        public static readonly Dictionary<string, Func<GameObject>> prefabFields = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> builtPrefabFields = new Dictionary<string, GameObject>();
        private static Object PrefabField(Type owner, string field, Type type)
        {
            for (Type t = owner; t != null; t = t.BaseType)
            {
                string key = t.Name + "." + field;
                if (!prefabFields.TryGetValue(key, out Func<GameObject> build)) continue;
                if (!builtPrefabFields.TryGetValue(key, out GameObject g) || !g) builtPrefabFields[key] = g = build();
                return type == typeof(GameObject) ? (Object)g : type == typeof(Transform) ? g.transform : g.GetComponent(type);
            }
            return null;
        }

        private static Object Placeholder(Component owner, string fieldName, Type type, int depth)
        {
            bool asset = owner.gameObject.isAsset;
            if (type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform))
            {
                // The owner's own child of that name first (each list panel its own "content"), then the scene's.
                GameObject named = asset ? null : owner.transform.children.Select(t => t.gameObject).Concat(SceneObjects())
                    .FirstOrDefault(g => !g.destroyed && string.Equals(g.name, fieldName, StringComparison.OrdinalIgnoreCase));
                GameObject g2 = named ?? Child(owner, fieldName);
                return type == typeof(GameObject) ? (Object)g2 : g2.transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                // A child of the field's name that carries the type, else the scene's object of that type; UI widgets
                // (labels, images, buttons) are each a field's own, never another panel's of the same type.
                bool shared = !asset && type.Namespace != "UnityEngine.UI";
                Component existing = owner.GetComponent(type) ?? Hierarchy(owner.gameObject).Where(g => string.Equals(g.name, fieldName, StringComparison.OrdinalIgnoreCase))
                    .Select(g => g.GetComponent(type)).FirstOrDefault(x => x != null) ?? (shared ? SceneObjects().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType) : null);
                if (existing != null) return existing;
                // A prefab cannot hold the scene's list that instantiates it (a type with prefab fields): the list sets it.
                if (asset && prefabFields.Keys.Any(k => k.StartsWith(type.Name + "."))) return null;
                GameObject g = Child(owner, fieldName);
                Component added = g.AddComponent(type);
                // As Unity's own UI objects come: a button with its Image and "Text", a toggle with its "Label".
                if (type.Name == "Button") g.AddComponent(type.Assembly.GetType("UnityEngine.UI.Image"));
                string label = type.Name == "Button" || type.Name == "InputField" ? "Text" : type.Name == "Toggle" ? "Label" : null;
                if (label != null) Child(added, label).AddComponent(type.Assembly.GetType("UnityEngine.UI.Text"));
                FillPlaceholders(added, depth + 1);
                return added;
            }
            if (type.IsAbstract) return null;
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = fieldName;
            return blank;
        }
        private static GameObject Child(Component owner, string name)
        {
            if (owner.gameObject.isAsset) pendingAsset++;
            GameObject g = new GameObject(name);
            if (owner.gameObject.isAsset) pendingAsset--;
            g.transform.SetParent(owner.transform, false);
            return g;
        }

        /// <summary>Builds a prefab asset: kept out of the scene, never updated, copied by Instantiate.</summary>
        public static GameObject BuildAsset(string name, params Type[] components)
        {
            pendingAsset++;
            GameObject g = new GameObject(name);
            foreach (Type t in components) g.AddComponent(t);
            pendingAsset--;
            foreach (Component c in g.components.ToList()) FillPlaceholders(c, 0);
            return g;
        }
    }

    internal static class ObjectCopy
    {
        private static readonly System.Reflection.MethodInfo clone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        public static object MemberwiseCopy(this Object o) { return clone.Invoke(o, null); }
    }
}
