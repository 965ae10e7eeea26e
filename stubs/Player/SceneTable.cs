// The host's scene table (stands in for Unity's scene and prefab files, which are not written): for each scene, its
// root objects by name with the game components on them; for each prefab (a Resources path, or a prefab field that
// a scene's component holds), the components it carries. Every other serialized reference is filled with the
// scene's object of that name or type, else a blank placeholder, by the engine stand-in. One file per area.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class SceneTable
{
    public static void Register()
    {
        Splash(); Network(); Battle(); Abilities(); Lobby(); Store(); Runes(); Social(); Modes(); Royale(); Defense();
    }

    static partial void Splash();
    static partial void Network();
    static partial void Battle();
    static partial void Abilities();
    static partial void Lobby();
    static partial void Store();
    static partial void Runes();
    static partial void Social();
    static partial void Modes();
    static partial void Royale();
    static partial void Defense();

    /// <summary>A root object of the scene being built, with the given components.</summary>
    public static GameObject Root(string name, params Type[] components)
    {
        GameObject g = new GameObject(name);
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    /// <summary>A child object in the scene being built; a field of the same name takes it.</summary>
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject g = Root(name, components);
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>More of a scene that another area's file builds: it runs after that file's builder.</summary>
    public static void AddTo(string scene, Action more)
    {
        Action build = SceneManager.scenes[scene];
        SceneManager.scenes[scene] = () => { build(); more(); };
    }

    /// <summary>A prefab loaded by Resources path, with its tag and components.</summary>
    public static void Prefab(string path, string tag, params Type[] components)
    {
        Resources.prefabs[path] = () => Asset(System.IO.Path.GetFileName(path), tag, components);
    }

    /// <summary>A prefab that a component's field holds in the scene ("Type.field"), with its tag and components.</summary>
    public static void PrefabField(string typeAndField, string tag, params Type[] components)
    {
        Engine.prefabFields[typeAndField] = () => Asset(typeAndField.Substring(typeAndField.IndexOf('.') + 1), tag, components);
    }

    private static GameObject Asset(string name, string tag, Type[] components)
    {
        GameObject g = Engine.BuildAsset(name, components);
        if (tag != null) g.tag = tag;
        return g;
    }
}
