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
        Row("GameEndDataPanel.gameEndDataPanelItemPerfab", typeof(GameEndDataPanelItem));
        PrefabField("GameEndRankPanel.startPerfab", null);
        PrefabField("TeamGameEndDataPanel.teamScoreBardPanelPrefab", null, typeof(TeamScoreBoardPanel));
        Row("TeamScoreBoardPanel.teamGameEndDataPanelItemPrefab", typeof(TeamGameEndDataPanelItem));

        // Unlike a Unity scene asset, this delegate builds the scene in code; only the objects and
        // components named here exist, with no models, sprites or layout.
        SceneManager.scenes["Melee"] = () =>
        {
            ModeScene(typeof(MeleeController), typeof(MeleeUIController));
            GameObject end = Root("gameEndUICanvas");
            Child(end, "gameEndPanel", typeof(GameEndPanel));
            // Each list panel holds its own "contentPanel": the rank panel's stars, the scoreboard's rows.
            Child(Child(end, "gameEndRankPanel", typeof(GameEndRankPanel), typeof(UIPanelBase)), "contentPanel").transform.parent.gameObject.SetActive(false);
            Child(Child(end, "gameEndDataPanel", typeof(GameEndDataPanel), typeof(UIPanelBase)), "contentPanel").transform.parent.gameObject.SetActive(false);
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

    /// <summary>A scoreboard row prefab: its "me" mark and MVP label start hidden, and the board shows them on their rows.</summary>
    private static void Row(string typeAndField, Type item)
    {
        Engine.prefabFields[typeAndField] = () =>
        {
            GameObject g = Asset(item.Name, null, new[] { item });
            foreach (string mark in new[] { "currentImage", "labMVP" })
                ((Component)item.GetField(mark).GetValue(g.GetComponent(item))).gameObject.SetActive(false);
            return g;
        };
    }
}
