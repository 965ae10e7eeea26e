// Stand-in for the ads SDK and its glue (AdsManager, AdsMain, ADSSceneCategory, outside library): an ad is
// always loaded and always watched to the end; the reward goes, by reflection as the real glue does, to the
// method the game names for AdsMain.adsCategory. Only the members the game scripts call.
using UnityEngine;

// Store and Supplies are set by name; GameEndPanel.ButtonAdsClick(int) gets 2 (Melee) or 3 (Team).
public enum ADSSceneCategory
{
    Store = 0,
    Supplies = 1,
    Melee = 2,
    Team = 3
}

public static class AdsMain
{
    public static bool isLoad;
    public static ADSSceneCategory adsCategory;
    public static int chargePointID;

    public static void LoadAds()
    {
        isLoad = true;
    }
}

public static class AdsManager
{
    public static void InitSDK()
    {
        Debug.Log("[Ads] InitSDK");
    }

    // The reward is handed over on the next frame, as the SDK's closing callback would come, so that
    // StorePanelItem can set AdsMain.chargePointID after this call.
    public static void ShowAds()
    {
        Debug.Log("[Ads] ShowAds " + AdsMain.adsCategory + ": ad watched");
        AdsRewarder.Schedule();
    }
}

internal class AdsRewarder : MonoBehaviour
{
    private static AdsRewarder rewarder;
    private bool pending;

    internal static void Schedule()
    {
        if (rewarder == null)
        {
            GameObject go = new GameObject("[Ads]");
            DontDestroyOnLoad(go);
            rewarder = go.AddComponent<AdsRewarder>();
        }
        rewarder.pending = true;
    }

    void Update()
    {
        if (!pending)
        {
            return;
        }
        pending = false;
        switch (AdsMain.adsCategory)
        {
            case ADSSceneCategory.Store:
                Reward("Purchaser", "AdsFinished", AdsMain.chargePointID);
                break;
            case ADSSceneCategory.Supplies:
                Reward("SuppliesLuckPanel", "AdsFinished");
                break;
            case ADSSceneCategory.Melee:
                Reward("GameEndPanel", "AdsMeleeFinished");
                break;
            case ADSSceneCategory.Team:
                Reward("GameEndPanel", "AdsTeamFinished");
                break;
        }
    }

    // The game's classes are in the game's assembly, which this library cannot name: the first active
    // component whose class has this name gets the call.
    private static void Reward(string typeName, string method, params object[] args)
    {
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour.GetType().Name == typeName)
            {
                behaviour.GetType().GetMethod(method).Invoke(behaviour, args);
                return;
            }
        }
        Debug.Log("[Ads] no active " + typeName + " for the reward");
    }
}
