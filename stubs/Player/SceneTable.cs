// The host's scene table (stands in for Unity's scene and prefab files, which are not written): for each scene, its
// root objects by name with the game components on them; for each prefab path, the components it carries.
// Every other serialized reference is filled with a blank placeholder by the engine stand-in.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneTable
{
    public static void Register()
    {
        SceneManager.scenes["Splash"] = () => { Root("UI"); };
    }

    /// <summary>A root object of the scene being built, with the given components.</summary>
    public static GameObject Root(string name, params Type[] components)
    {
        GameObject g = new GameObject(name);
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    /// <summary>A prefab loaded by Resources path.</summary>
    public static void Prefab(string path, params Type[] components)
    {
        Resources.prefabs[path] = () => Engine.BuildAsset(System.IO.Path.GetFileName(path), components);
    }
}
