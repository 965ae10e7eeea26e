// The host start (stands in for the Unity player): boots "Splash" from the scene table, runs frames on simulated
// time and reads one command a line from standard input: call, set, get, axis, wait, scene, quit.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        Console.OutputEncoding = new System.Text.UTF8Encoding(false);
        SceneTable.Register();
        SceneManager.Load("Splash");
        Engine.Frame();
        Console.WriteLine("ready: type call, set, get, axis, wait, scene or quit");
        string line;
        while ((line = Console.ReadLine()) != null && !Application.quitRequested)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            Console.WriteLine("> " + line);
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
        return 0;
    }

    public static void Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                // Frames run on simulated time, paced by the clock so that the game's worker threads (HTTP) answer in step.
                int frames = Math.Max(1, (int)Math.Ceiling(float.Parse(rest, CultureInfo.InvariantCulture) / Time.fixedDeltaTime - 0.001f));
                for (int i = 0; i < frames; i++) { Engine.Frame(); Thread.Sleep((int)(Time.fixedDeltaTime * 1000)); }
                Console.WriteLine("time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
                break;
            case "scene":
                Console.WriteLine("scene " + SceneManager.activeSceneName);
                foreach (GameObject g in Engine.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
                    Print(g.transform, "  ");
                break;
            case "axis":
                string[] a = rest.Split(' ');
                Type cn = FindType("CnInputManager");
                cn.GetMethod("SetAxis").Invoke(null, new object[] { a[0], float.Parse(a[1], CultureInfo.InvariantCulture) });
                Engine.Frame();
                break;
            case "get":
                Console.WriteLine("= " + Show(Resolve(rest.Split('.'), out _, out _)));
                break;
            case "set":
                int space = rest.IndexOf(' ');
                string[] path = (space < 0 ? rest : rest.Substring(0, space)).Split('.');
                object owner = Resolve(path.Take(path.Length - 1).ToArray(), out Type ownerType, out _);
                SetMember(owner ?? ownerType, path.Last(), space < 0 ? "" : rest.Substring(space + 1));
                Engine.Frame();
                Console.WriteLine("ok");
                break;
            case "call":
                int sp = rest.IndexOf(' ');
                string[] cp = (sp < 0 ? rest : rest.Substring(0, sp)).Split('.');
                string[] args = sp < 0 ? new string[0] : rest.Substring(sp + 1).Split(' ');
                object target = Resolve(cp.Take(cp.Length - 1).ToArray(), out Type type, out _);
                MethodInfo m = (type ?? target.GetType()).GetMethods(Flags).FirstOrDefault(x => x.Name == cp.Last() && x.GetParameters().Length == args.Length)
                    ?? throw new Exception("no method " + cp.Last() + " taking " + args.Length + " arguments");
                object result = m.Invoke(target, m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                else if (m.ReturnType != typeof(void)) Console.WriteLine("= " + Show(result));
                Engine.Frame();
                Console.WriteLine("ok");
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    private const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    private static void Print(Transform t, string indent)
    {
        string parts = string.Join(", ", t.gameObject.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
        Console.WriteLine(indent + t.gameObject.name + (parts.Length > 0 ? " [" + parts + "]" : ""));
        foreach (Transform c in t) if (c.gameObject.activeSelf) Print(c, indent + "  ");
    }

    /// <summary>A path starts at the first active component of a type (or a static class), then follows fields or properties.</summary>
    public static object Resolve(string[] path, out Type staticType, out object parent)
    {
        Type type = FindType(path[0]) ?? throw new Exception("no type " + path[0]);
        object current = typeof(Component).IsAssignableFrom(type)
            ? UnityEngine.Object.FindObjectsOfType<Component>().FirstOrDefault(type.IsInstanceOfType) ?? throw new Exception("no active " + path[0])
            : null;
        staticType = current == null ? type : null;
        parent = null;
        foreach (string name in path.Skip(1))
        {
            parent = current;
            current = GetMember(current, staticType ?? current.GetType(), name);
            staticType = null;
        }
        return current;
    }

    private static object GetMember(object owner, Type type, string name)
    {
        FieldInfo f = Field(type, name);
        if (f != null) return f.GetValue(owner);
        PropertyInfo p = type.GetProperty(name, Flags);
        if (p != null) return p.GetValue(owner);
        if (owner is GameObject g)
            return (object)g.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == name) ?? g.transform.Find(name)?.gameObject
                ?? throw new Exception("nothing named " + name);
        throw new Exception(type.Name + " has no member " + name);
    }

    private static FieldInfo Field(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Flags | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        return null;
    }

    private static void SetMember(object owner, string name, string value)
    {
        Type type = owner as Type ?? owner.GetType();
        FieldInfo f = Field(type, name);
        if (f != null) { f.SetValue(owner, Convert(value, f.FieldType)); return; }
        PropertyInfo p = type.GetProperty(name, Flags) ?? throw new Exception(type.Name + " has no member " + name);
        p.SetValue(owner, Convert(value, p.PropertyType));
    }

    private static object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s);
        if (t == typeof(bool)) return s == "1" || s.ToLowerInvariant() == "true" || s == "on";
        if (typeof(GameObject).IsAssignableFrom(t)) return GameObject.Find(s);
        // A point "x,y[,z]": a position, or a press at that screen point (PointerEventData).
        if (t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(UnityEngine.EventSystems.PointerEventData))
        {
            float[] v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).Concat(new[] { 0f, 0f }).ToArray();
            if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
            if (t == typeof(Vector2)) return new Vector2(v[0], v[1]);
            return new UnityEngine.EventSystems.PointerEventData { position = new Vector2(v[0], v[1]) };
        }
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    private static string Show(object v)
    {
        switch (v)
        {
            case null: return "null";
            case GameObject g: return g.name + (g.activeInHierarchy ? " (active)" : " (inactive)");
            case UnityEngine.Object o: return o.name + " (" + o.GetType().Name + ")";
            case IEnumerable e when !(v is string): return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
            default: return System.Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }

    private static Type FindType(string name)
    {
        return AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Game" || a.GetName().Name == "UnityEngine")
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name || t.FullName == name);
    }
}
