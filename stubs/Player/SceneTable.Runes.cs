// The host's scene table: the rune, rune-compose, supplies, sign-in and achievement panels and the novice guide of the
// lobby scene "Main" (built on SceneTable.Lobby.cs's scene), and the list-item prefabs those panels hold.
using System;
using BelvoTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    static partial void Runes()
    {
        PrefabField("SigninPanel.singinPanelItemPrefab", null, typeof(SigninPanelItem), typeof(Image), typeof(Animator));
        PrefabField("SuppliesLuckPanel.prefab", null, typeof(LuckPanelItem), typeof(Image));
        PrefabField("ProbabilityPanel.probabilityPanelItemPrefab", null, typeof(ProbabilityPanelItem));
        PrefabField("RuneSelectPanelController.runeSelectItemPrefab", null, typeof(RuneSelectItem));
        PrefabField("RuneSelectPanelController.runeBuyItemPrefab", null, typeof(RuneBuyItem));
        PrefabField("CompositeRuneRunePanel.buyItemPrefab", null, typeof(CompositeRuneBuyItem));
        PrefabField("CompositeRuneNeedPanel.compositeRuneNeedItem", null, typeof(CompositeRuneNeedItem));
        PrefabField("AchievementPanelController.itemPrefab", null, typeof(AchievementPanelItem));

        AddTo("Main", () =>
        {
            Transform ui = GameObject.Find("UI").transform;
            // The lobby's closed panels get their components; list panels their own "content".
            GameObject signin = ui.Find("signinPanel").gameObject;
            Add(signin, typeof(SigninPanel), typeof(UIPanelBase));
            Child(signin, "content");

            GameObject supplies = ui.Find("suppliesPanel").gameObject;
            Add(supplies, typeof(SuppliesPanel));
            GameObject luck = Child(supplies, "suppliesLuckPanel", typeof(SuppliesLuckPanel));
            Child(luck, "loadingPanel").SetActive(false);
            Child(luck, "getPanel", typeof(SuppliesGetPanel), typeof(UIPanelBase)).SetActive(false);
            GameObject odds = Child(supplies, "probabilityPanel", typeof(ProbabilityPanel));
            Child(odds, "content");
            odds.SetActive(false);

            GameObject runes = ui.Find("runePanel").gameObject;
            Add(runes, typeof(RunePanelController));
            for (int i = 0; i < 3; i++) Child(runes, "page" + i, typeof(RunePageItem));
            for (int i = 0; i < 6; i++) Child(runes, "slot" + i, typeof(RuneItem));
            GameObject select = Child(runes, "runeSelectPanel", typeof(RuneSelectPanelController));
            Child(select, "content");
            select.SetActive(false);

            // The compose list and the recipe panel it swaps with; closing the recipe goes back to the list.
            GameObject compose = ui.Find("compositeRunePanel").gameObject;
            GameObject list = Child(compose, "runeList", typeof(CompositeRuneRunePanel));
            Child(list, "content");
            GameObject need = Child(compose, "needPanel", typeof(CompositeRuneNeedPanel), typeof(UIPanelBase));
            need.GetComponent<CompositeRuneNeedPanel>().runePanel = list;
            need.SetActive(false);

            GameObject achievements = Child(ui.gameObject, "achievmentPanel", typeof(AchievementPanelController));
            Child(achievements, "contentPanel");
            achievements.SetActive(false);
            Child(ui.gameObject, "achievementButton", typeof(AchievementButton));

            // The guide's overlays, one per step, all closed until a step shows one.
            InformationHints hints = Child(ui.gameObject, "InformationHints", typeof(InformationHints)).GetComponent<InformationHints>();
            for (int i = 0; i < 18; i++)
            {
                hints.foctor.Add(Child(hints.gameObject, "step" + i));
                hints.foctor[i].SetActive(false);
            }
        });
    }

    private static void Add(GameObject g, params Type[] components)
    {
        foreach (Type t in components) g.AddComponent(t);
    }
}
