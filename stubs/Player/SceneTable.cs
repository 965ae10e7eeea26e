// The host's scene table (stands in for Unity's scene and prefab files, which are not written): for each scene, its
// root objects by name with the game components on them; for each prefab path, the components it carries.
// Every other serialized reference is filled with a blank placeholder by the engine stand-in.
using System;
using BelvoTix;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class SceneTable
{
    public static void Register()
    {
        Prefab("Prefabs/Tips", "Tips", typeof(Tips), typeof(Text));
        Prefab("Prefabs/KillTips", null, typeof(Text));
        Prefab("Prefabs/ConfirmWindow", null, typeof(ConfirmPanel));

        SceneManager.scenes["Splash"] = () =>
        {
            GameObject ui = Root("UI", typeof(SplashUIController));
            Child(ui, "flagPanel", typeof(FlagPanel), typeof(UIPanelBase)).SetActive(false);
            Child(ui, "logoImage", typeof(Image));
            foreach (string panel in new[] { "loginPanel", "setNamePanel", "startPanel", "wechatBindPanel", "loadingPanel" })
                Child(ui, panel).SetActive(false);
            Root("SceneFader", typeof(SceneFader));
            Root("RGSdkManager", typeof(RGSdkManager));
        };
    }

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

    /// <summary>A prefab loaded by Resources path, with its tag and components.</summary>
    public static void Prefab(string path, string tag, params Type[] components)
    {
        Resources.prefabs[path] = () =>
        {
            GameObject g = Engine.BuildAsset(System.IO.Path.GetFileName(path), components);
            if (tag != null) g.tag = tag;
            return g;
        };
    }
}
