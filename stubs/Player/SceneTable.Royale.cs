// The host's scene table: the "Royale" scene (aircraft drop, safe zone, air raid, prop bar, end panels) and its prefabs.
using System;
using System.Collections.Generic;
using BelvoTix;
using Tanks.CameraControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    static partial void Royale()
    {
        // Spawned by the names of the prefabs that RoyaleController's fields hold.
        RoyalePrefab("RoyaleController.aircraftPrefab", "Aircraft", "Aircraft", typeof(Aircraft));
        RoyalePrefab("RoyaleController.safePlaceCirclePrefab", "SafePlace", "SafePlace", typeof(SafePlace));
        RoyalePrefab("RoyaleController.bombPlaceCirclePrefab", "BombPlace", "BombPlace", typeof(BombPlace));
        RoyalePrefab("RoyaleController.bombPointPrefab", "BombPoint", null, typeof(BombPoint));
        PrefabField("RestorePanel.restoreButtonPrefab", null, typeof(RestoreButton), typeof(Button));
        Prefab("Props/RepairDepot", null, typeof(RepairDepot), typeof(BoxCollider));

        SceneManager.scenes["Royale"] = () =>
        {
            GameObject controller = Root("Controller", typeof(RoyaleController));
            RoyaleController rc = controller.GetComponent<RoyaleController>();
            rc.mapSize = new Vector2(300, 300);
            // Ten tanks a match, so ranks 9 and 10 lose a star and rank 10 gets the least gold.
            rc.maxPlayerCount = 10;
            // Four flight lines corner to corner, 30 above the ground: about 36 s at the aircraft's speed.
            rc.aircraftStartPoints = new List<GameObject>();
            rc.aircraftEndPoints = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                float x = i < 2 ? 160 : -160, z = i % 2 == 0 ? 160 : -160;
                rc.aircraftStartPoints.Add(At(Child(controller, "aircraftStart" + i), -x, 30, -z));
                rc.aircraftEndPoints.Add(At(Child(controller, "aircraftEnd" + i), x, 30, z));
            }
            rc.bulidingPoints = new List<GameObject> { Point(controller, "building0", 50, 50), Point(controller, "building1", -50, -50) };
            rc.turrentPoints = new List<GameObject> { Point(controller, "turretPoint", 0, 60) };
            rc.minePlacePoints = new List<GameObject> { Point(controller, "minePlacePoint", 60, 0) };

            GameObject ui = BattleScene(typeof(RoyaleUIController), 300);
            Child(ui, "restorePanel", typeof(RestorePanel)).SetActive(false);
            foreach (string text in new[] { "txtLastPerson", "txtTime", "killCountText", "deadCountText" })
                Child(ui, text, typeof(Text));
            ((RectTransform)Child(ui, "smallMap").transform).sizeDelta = new Vector2(200, 200);

            // The end canvas: shown over the hidden battle UI once the match is over.
            GameObject end = Root("gameEndUICanvas");
            Child(end, "gameEndDataPanel", typeof(RoyaleGameEndDataPanel), typeof(UIPanelBase)).SetActive(false);
            GameObject rank = Child(end, "gameEndRankPanel", typeof(RoyaleGameEndRankPanel), typeof(UIPanelBase));
            Child(rank, "animationImage", typeof(Image), typeof(Animator), typeof(RankStarAnimationEvent));
            rank.SetActive(false);
            Child(Child(end, "gameEndPanel", typeof(RoyaleGameEndPanel)), "txtRank", typeof(Text)).transform.parent.gameObject.SetActive(false);
            end.SetActive(false);
        };
    }

    /// <summary>A prefab that a field holds and that the game spawns over the network by its name.</summary>
    static void RoyalePrefab(string typeAndField, string name, string tag, params Type[] components)
    {
        Prefab(name, tag, components);
        Shared(typeAndField, name);
    }

    /// <summary>An inventory pickup: tagged "Prop", drawn in by a tank's magnet (PropMoveHandle), with its prop ID.</summary>
    static GameObject At(GameObject g, float x, float y, float z)
    {
        g.transform.position = new Vector3(x, y, z);
        return g;
    }
}
