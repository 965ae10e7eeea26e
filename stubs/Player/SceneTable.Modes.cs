// The host's scene table: the "Melee" and "Team" battle scenes, their HUDs and the end panels their controllers show.
using System;
using System.Collections.Generic;
using BelvoTix;
using Tanks.CameraControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    static partial void Modes()
    {
        PrefabField("MeleeUIController.battleTopItemPrefab", null, typeof(BattleTopItem));
        PrefabField("GameEndDataPanel.gameEndDataPanelItemPerfab", null, typeof(GameEndDataPanelItem));
        PrefabField("GameEndRankPanel.startPerfab", null);
        PrefabField("TeamGameEndDataPanel.teamScoreBardPanelPrefab", null, typeof(TeamScoreBoardPanel));
        PrefabField("TeamScoreBoardPanel.teamGameEndDataPanelItemPrefab", null, typeof(TeamGameEndDataPanelItem));

        SceneManager.scenes["Melee"] = () =>
        {
            ModeScene(typeof(MeleeController), typeof(MeleeUIController));
            GameObject end = Root("gameEndUICanvas");
            Child(end, "gameEndPanel", typeof(GameEndPanel));
            Child(end, "gameEndRankPanel", typeof(GameEndRankPanel), typeof(UIPanelBase)).SetActive(false);
            Child(end, "gameEndDataPanel", typeof(GameEndDataPanel), typeof(UIPanelBase)).SetActive(false);
            Child(end, "gameEndSharePanel", typeof(GameEndSharePanel)).SetActive(false);
            end.SetActive(false);
        };
        SceneManager.scenes["Team"] = () =>
        {
            Child(ModeScene(typeof(TeamController), typeof(TeamUIController)), "occupationProcessBar", typeof(OccupationProcessBar)).SetActive(false);
            foreach (int x in new[] { -20, 0, 20 })
            {
                GameObject point = Root("ResourcePoint", typeof(ResourcePoint), typeof(BoxCollider));
                point.tag = "ResourcePoint";
                point.transform.position = new Vector3(x, 0, 0);
                point.GetComponent<BoxCollider>().isTrigger = true;
                point.GetComponent<BoxCollider>().size = new Vector3(8, 2, 8);
            }
            GameObject end = Root("gameEndUICanvas");
            GameObject result = Child(end, "teamSuccessPanel", typeof(TeamSuccessPanel));
            Child(result, "successPanel", typeof(SuccessPanel));
            Child(result, "failurePanel", typeof(FailurePanel));
            Child(result, "fairPanel");
            foreach (GameObject panel in new[] { result, end })
                panel.SetActive(false);
            Child(end, "gameEndPanel", typeof(GameEndPanel)).SetActive(false);
            Child(end, "gameEndRankPanel", typeof(GameEndRankPanel), typeof(UIPanelBase)).SetActive(false);
            Child(end, "gameEndDataPanel", typeof(TeamGameEndDataPanel), typeof(UIPanelBase)).SetActive(false);
        };
    }

    /// <summary>What both modes share: the controller with its turret points, and the battle scene.</summary>
    private static GameObject ModeScene(Type controller, Type hud)
    {
        GameObject root = Root("Controller", controller);
        root.GetComponent<ControllerBase>().turrentPoints = new List<GameObject> { Point(root, "turretPoint0", -20, 20), Point(root, "turretPoint1", 20, -20) };
        GameObject ui = BattleScene(hud, 200);
        return ui;
    }
}
