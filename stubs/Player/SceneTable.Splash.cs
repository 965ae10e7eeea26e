// The host's scene table: the start-up scene "Splash" and the notices every scene shows.
using BelvoTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>
    /// Registers the notice, sound and flag prefabs, then builds the "Splash" scene: a camera, "UI"
    /// with its flag and login-flow panels closed, the fader, the SDK manager and the tagged
    /// "NetManager".
    /// </summary>
    static partial void Splash()
    {
        Prefab("Prefabs/Tips", "Tips", typeof(Tips), typeof(Text));
        Prefab("Prefabs/KillTips", null, typeof(Text));
        Prefab("Prefabs/ConfirmWindow", null, typeof(ConfirmPanel));
        PrefabField("SplashUIController.soundSprite", "Sound", typeof(SoundSprite), typeof(AudioSource));
        PrefabField("SplashUIController.musicSprite", "Music", typeof(SoundSprite), typeof(AudioSource));
        PrefabField("FlagPanel.flagImagePrefabs", null, typeof(FlagImage));
        // The flag sprites FlagPanel lists from Graphics/Flags (blank sprites with these names).
        foreach (string flag in new[] { "China", "UnitedKingdom", "UnitedStates" })
            Prefab("Graphics/Flags/" + flag, null);

        SceneManager.scenes["Splash"] = () =>
        {
            Root("Main Camera", typeof(Camera)); // UIPanelBase.Show asks Camera.main
            GameObject ui = Root("UI", typeof(SplashUIController));
            Child(ui, "flagPanel", typeof(FlagPanel), typeof(UIPanelBase)).SetActive(false);
            Child(ui, "logoImage", typeof(Image));
            foreach (string panel in new[] { "loginPanel", "setNamePanel", "startPanel", "wechatBindPanel", "loadingPanel" })
                Child(ui, panel).SetActive(false);
            Root("SceneFader", typeof(SceneFader));
            Root("RGSdkManager", typeof(RGSdkManager));
            Root("NetManager", typeof(NetWorkSend), typeof(NetWorkReceive), typeof(GlobalRPCCallBack)).tag = "NetManager";
        };
    }
}
