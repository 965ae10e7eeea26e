// Stand-ins for UnityEngine.Resources, SceneManagement.SceneManager and AsyncOperation (Unity engine).
// Scenes and prefabs are not written: the host hands in a table of builders; JSON data is read from src/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Prefab builders by Resources path (filled by the host's scene table).</summary>
        public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static string folder;

        /// <summary>src/Resources of the checkout (or GAME_RESOURCES), found upwards from the running program.</summary>
        public static string Folder
        {
            get
            {
                if (folder != null) return folder;
                folder = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); string.IsNullOrEmpty(folder) && d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) folder = Path.Combine(d.FullName, "src", "Resources");
                return folder;
            }
        }

        public static Object Load(string path) { return Load<Object>(path); }
        public static T Load<T>(string path) where T : Object
        {
            Type type = typeof(T);
            if (typeof(Component).IsAssignableFrom(type)) return Prefab(path, false)?.GetComponent<T>();
            if (type == typeof(GameObject) || (type == typeof(Object) && prefabs.ContainsKey(path))) return Prefab(path, true) as T;
            string key = type.Name + ":" + path;
            if (loaded.TryGetValue(key, out Object o)) return (T)o;
            if (typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object))
            {
                string file = Folder == null ? null : new[] { ".json", ".txt", ".bytes" }.Select(e => Path.Combine(Folder, path + e)).FirstOrDefault(File.Exists);
                if (file != null) return (T)(loaded[key] = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) });
                if (type == typeof(Object)) return Prefab(path, true) as T;
                return null;
            }
            // A type with no file or builder gets a blank new instance, cached by type and path,
            // where Unity returns null for a missing asset; abstract types still give null.
            Object blank = type.IsAbstract ? null : (Object)Activator.CreateInstance(type, true);
            if (blank != null) blank.name = Path.GetFileName(path);
            return (T)(loaded[key] = blank);
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            IEnumerable<string> names = prefabs.Keys.Where(k => k.StartsWith(path + "/")).Select(k => k.Substring(path.Length + 1));
            string dir = Folder == null ? null : Path.Combine(Folder, path);
            if (dir != null && Directory.Exists(dir)) names = names.Concat(Directory.GetFiles(dir).Select(Path.GetFileNameWithoutExtension));
            return names.Distinct().OrderBy(n => n, StringComparer.Ordinal).Select(n => Load<T>(path + "/" + n)).Where(x => x != null).ToArray();
        }

        private static GameObject Prefab(string path, bool blankIfMissing)
        {
            string key = "prefab:" + path;
            if (loaded.TryGetValue(key, out Object o) && o) return (GameObject)o;
            // A missing GameObject path yields a fresh blank object from Engine.BuildAsset here,
            // where Unity's Resources.Load returns null.
            GameObject g = prefabs.TryGetValue(path, out Func<GameObject> build) ? build()
                : blankIfMissing ? Engine.BuildAsset(Path.GetFileName(path)) : null;
            if (g != null) loaded[key] = g;
            return g;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builders of each scene's root objects, by scene name (filled by the host's scene table).</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static string pending;
        private static AsyncOperation pendingOperation;
        /// <summary>The name of the scene built last.</summary>
        public static string activeSceneName { get; private set; }

        /// <summary>As in Unity, the scene changes at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) { pending = sceneName; pendingOperation = null; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending = sceneName;
            return pendingOperation = new AsyncOperation();
        }

        internal static void ProcessPending()
        {
            if (pending == null) return;
            if (pendingOperation != null && !pendingOperation.allowSceneActivation) { pendingOperation.progress = 0.9f; return; }
            string name = pending;
            AsyncOperation op = pendingOperation;
            pending = null; pendingOperation = null;
            Load(name);
            if (op != null) { op.progress = 1f; op.isDone = true; }
        }

        /// <summary>Destroys all but the DontDestroyOnLoad objects and builds the named scene from the table, now.</summary>
        public static void Load(string name)
        {
            Engine.DestroyScene();
            // An unknown name still clears the current scene and builds nothing, unlike Unity,
            // which logs an error and keeps the scene it has.
            if (!scenes.TryGetValue(name, out Action build)) { Debug.LogError("No scene named " + name + " in the host's scene table"); build = () => { }; }
            activeSceneName = name;
            Debug.Log("Scene: " + name);
            Engine.BeginLoad();
            try { build(); }
            finally { Engine.EndLoad(); }
        }

        internal static void Reset() { pending = null; pendingOperation = null; activeSceneName = null; }
    }
}
namespace UnityEngine
{
    public static partial class Physics
    {
        static partial void Step(float dt);
        internal static void RunStep(float dt) { Step(dt); }
    }
}
