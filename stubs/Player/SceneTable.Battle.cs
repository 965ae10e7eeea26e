// The host's scene table: "Loading" (it routes on GlobalManager.modeCategory), "Training", and the battle prefabs
// every mode shares: tanks, computer enemies, the turret NPC, shells, experience cubes, explosions, the emote items.
using System;
using System.Reflection;
using BelvoTix;
using ObteZo;
using Tanks.CameraControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    static partial void Battle()
    {
        foreach (TankData t in GameData.getAllData<TankData>()) TankPrefab(t.Prefabs, "Tank", typeof(Tank));
        foreach (EnemyData e in GameData.getAllData<EnemyData>()) TankPrefab(e.Prefabs, "Enemy", typeof(Enemy));
        TankPrefab("TurretNPC", "TurretNPC", typeof(TurretNPC));

        // Shells: Tank.bulletPrefabs (ballistic) and the ability shells loaded by path, on the Projectiles layer,
        // whose shells pass through each other.
        int projectiles = LayerMask.NameToLayer("Projectiles");
        Physics.IgnoreLayerCollision(projectiles, projectiles);
        Engine.prefabFields["Tank.bulletPrefabs"] = () => Shell(Asset("bulletPrefabs", "Bullet", new[] { typeof(Bullet), typeof(Rigidbody), typeof(BoxCollider) }));
        foreach (string shell in new[] { "Prefabs/Shell/Ranshaodan", "Prefabs/Shell/CBPiercing" })
            Resources.prefabs[shell] = () => Shell(Asset(System.IO.Path.GetFileName(shell), "Bullet", new[] { typeof(HorizontalBullet), typeof(Rigidbody), typeof(BoxCollider) }));
        Prefab("Prefabs/LaserBullet", "Bullet", typeof(LaserBullet), typeof(LineRenderer), typeof(BoxCollider));
        Prefab("Prefabs/FireParticlenIjector", "Bullet", typeof(FireAttackBullet), typeof(ParticleSystem), typeof(BoxCollider));
        foreach (string fx in new[] { "Bullet.explosionPrefabs", "HorizontalBullet.explosionPrefabs", "Tank.turrentExplosionPrefabs", "Tank.tankExplosinPrefabs" })
            Engine.prefabFields[fx] = () =>
            {
                GameObject g = Asset("Explosion", null, new[] { typeof(ParticleSystem) });
                g.GetComponent<ParticleSystem>().lifetime = 2f;
                return g;
            };
        PrefabField("Tank.targetPrefabs", null);

        // Experience cubes: loaded by path (TurretNPC) and by the name of ControllerBase.ExperienceCubePrefabs.
        foreach (string cube in new[] { "ExperienceCube", "SuperExperienceCube" })
            Resources.prefabs[cube] = () =>
            {
                GameObject g = Asset(cube, "ExperienceCube", new[] { typeof(ExperienceCube), typeof(PropMoveHandle), typeof(BoxCollider) });
                g.layer = LayerMask.NameToLayer("Powerups");
                g.GetComponent<BoxCollider>().isTrigger = true;
                g.GetComponent<ExperienceCube>().spawnFX.AddComponent<ParticleSystem>();
                return g;
            };
        Shared("ControllerBase.ExperienceCubePrefabs", "ExperienceCube");
        Shared("ControllerBase.TurretNPCPrefabs", "TurretNPC");

        // Left empty in the scenes and prefabs: the game fills them (the aim's tank, an enemy's targets).
        foreach (string field in new[] { "FirePanel.tankModel", "FirePanel.targetMark", "Enemy.target", "Enemy.resourcePointTarget" })
            Engine.unassigned.Add(field);
        PrefabField("AbilityPanel.abilityItemPrefabs", null, typeof(AbilityItemPanel));
        PrefabField("BaseAbilityPanel.baseAbilityButtonPrefabs", null, typeof(BaseAbilityButton), typeof(Button));
        PrefabField("ExpressionPanel.expressionItemPrefabs", null, typeof(ExpressionItem), typeof(Image), typeof(Button));
        foreach (int i in new[] { 0, 4, 5, 6, 7, 8, 14, 15 })
            Prefab("Graphics/UI/Default Sprite Asset/Default Sprite Asset_" + i, null);

        SceneManager.scenes["Loading"] = () =>
        {
            Root("UI", typeof(LoadingController));
            Root("LoadingImage", typeof(LoadingImage));
        };

        SceneManager.scenes["Training"] = () =>
        {
            GameObject controller = Root("Controller", typeof(TrainingController));
            TrainingController tc = controller.GetComponent<TrainingController>();
            tc.points = new[] { Point(controller, "point0", 0, 0), Point(controller, "point1", 30, 30) };
            tc.turrentPoints = new System.Collections.Generic.List<GameObject> { Point(controller, "turretPoint", -20, 20) };

            GameObject ui = BattleScene(typeof(TrainingUIController), 200);
            ui.GetComponent<TrainingUIController>().missionHands = new[] { Child(ui, "hand0"), Child(ui, "hand1") };
            Child(ui, "ResetPanel", typeof(ResetPanel)).SetActive(false);

            Place(Root("TrainingTurret", typeof(TrainingTurret), typeof(BoxCollider)), 10, 0);
            Trigger(Place(Root("TrainingTarget", typeof(TrainingTarget), typeof(BoxCollider)), 0, 15));
            Trigger(Place(Root("RepairDepot", typeof(RepairDepot), typeof(BoxCollider)), -15, 0));
        };
    }

    /// <summary>What every battle scene holds: "UI" with the mode's UI controller, UIControllerExtend and the battle
    /// panels (the stats and emote panels hidden), the screen health bar, the camera rig and camera, the "Sound" source,
    /// the fader, the global RPCs and a ground of that size whose top is at y = 0.</summary>
    static GameObject BattleScene(Type uiController, float groundSize)
    {
        GameObject ui = Root("UI", uiController, typeof(UIControllerExtend));
        Child(ui, "abiltyPanel", typeof(AbilityPanel));
        Child(ui, "baseAbilityPanel", typeof(BaseAbilityPanel)).SetActive(false);
        Child(ui, "firePanel", typeof(FirePanel));
        Child(ui, "battleSkillInfoPanel", typeof(BattleSkillInfoPanel));
        GameObject setPanel = Child(ui, "setPanel", typeof(SetPanel), typeof(UIPanelBase));
        foreach (string button in new[] { "btnCancel", "btnClose" }) Child(Child(setPanel, button, typeof(Button)), "Text", typeof(Text));
        setPanel.SetActive(false);
        Child(ui, "TankPropertyPanel", typeof(TankPropertyPanel), typeof(UIPanelBase)).SetActive(false);
        Child(Child(ui, "ExpressionPanel", typeof(ExpressionPanel)), "content").transform.parent.gameObject.SetActive(false);
        Child(Child(Root("HealthDisplay"), "Fill Area"), "HealthFill", typeof(Image));
        Root("CameraRig", typeof(CameraFollow));
        Root("Main Camera", typeof(Camera), typeof(ScreenShakeController), typeof(CameraManager));
        Root("Sound", typeof(AudioSource)).tag = "Sound";
        Root("SceneFader", typeof(SceneFader));
        Root("GlobalRPCCallBack", typeof(GlobalRPCCallBack));
        GameObject plane = Root("Plane", typeof(BoxCollider));
        plane.tag = "Plane";
        plane.layer = LayerMask.NameToLayer("Plane");
        plane.GetComponent<BoxCollider>().center = new Vector3(0, -0.5f, 0);
        plane.GetComponent<BoxCollider>().size = new Vector3(groundSize, 1, groundSize);
        return ui;
    }

    /// <summary>A prefab field that holds the prefab at a Resources path (the game spawns it by that name).</summary>
    static void Shared(string typeAndField, string path)
    {
        Engine.prefabFields[typeAndField] = () => Resources.Load<GameObject>(path);
    }

    static GameObject Shell(GameObject g)
    {
        g.layer = LayerMask.NameToLayer("Projectiles");
        return g;
    }

    static GameObject Point(GameObject parent, string name, float x, float z)
    {
        return Place(Child(parent, name), x, z);
    }

    static GameObject Place(GameObject g, float x, float z)
    {
        g.transform.position = new Vector3(x, 0.5f, z);
        return g;
    }

    static void Trigger(GameObject g)
    {
        g.GetComponent<BoxCollider>().isTrigger = true;
        g.GetComponent<BoxCollider>().size = new Vector3(4, 1, 4);
    }

    // A tank as the battle code finds it: body, turret and its paint, the overhead bars, the FX, decoration points
    // and the emote panel, on the Players layer.
    static void TankPrefab(string path, string tag, Type type)
    {
        Resources.prefabs[path] = () =>
        {
            GameObject g = Asset(System.IO.Path.GetFileName(path), tag, new[] { typeof(Rigidbody), typeof(BoxCollider), typeof(RangerView),
                typeof(RangerTransformView), typeof(TankHealth), typeof(TankFX), typeof(DamageOutlineFlash), typeof(PhysicsAffected), type });
            g.layer = LayerMask.NameToLayer("Players");
            Tank tank = g.GetComponent<Tank>();
            g.GetComponent<TankHealth>().isPlayer = tag == "Tank";
            foreach (GameObject part in new[] { tank.turrentMat, tank.bodyMat }) part.AddComponent<MeshRenderer>();
            foreach (FieldInfo f in typeof(TankFX).GetFields()) ((GameObject)f.GetValue(g.GetComponent<TankFX>())).AddComponent<ParticleSystem>();
            tank.turrent.transform.localPosition = new Vector3(0, 1.5f, 0);
            tank.decorationPoints = new[] { Engine.BuildAsset("decorationPoint") };
            tank.decorationPoints[0].transform.SetParent(tank.body.transform, false);
            GameObject bar = Engine.BuildAsset("ReloadBar");
            bar.transform.SetParent(g.transform, false);
            tank.reloadingProgress.transform.SetParent(bar.transform, false);
            tank.expressionPanel.AddComponent<TankExpressionPanel>();
            Engine.BuildAsset("Image", typeof(Image)).transform.SetParent(tank.expressionPanel.transform, false);
            tank.expressionPanel.SetActive(false);
            if (tank.uiCanvas != null) Engine.BuildAsset("Health").transform.SetParent(tank.uiCanvas.transform, false);
            return g;
        };
    }
}
