// The host's scene table: what abilities, props and traps spawn in battle: the pickups (PropData and RoyalePropData
// prefabs), the crate, the Siege mine generator and its mines, the Royale mine field, the overload arc.
using System;
using BelvoTix;
using UnityEngine;

public static partial class SceneTable
{
    static partial void Abilities()
    {
        Pickup("Props/AttackProp", 1, typeof(AttackProp));
        Pickup("Props/HPProp", 2, typeof(HPProp));
        Pickup("Props/MoveSpeedProp", 3, typeof(MoveSpeedProp));
        Pickup("Props/ShellProp", 1, typeof(ShellProp));
        Pickup("Props/Bandage", 4, typeof(FirstAidProp));
        Pickup("Props/FirstAidProp", 5, typeof(FirstAidProp));
        Pickup("Props/MaintenanceBoxProp", 6, typeof(MaintenanceBoxProp));
        Resources.prefabs["Props/BombProp"] = () =>
        {
            GameObject g = Asset("BombProp", "Prop", new[] { typeof(BombProp), typeof(PropMoveHandle), typeof(BoxCollider), typeof(MeshRenderer), typeof(AudioSource) });
            g.GetComponent<BombProp>().ID = 4;
            g.GetComponent<BombProp>().damage = 200;
            g.GetComponent<BoxCollider>().isTrigger = true;
            return g;
        };

        Prefab("Crate", "Crate", typeof(Crate), typeof(Rigidbody), typeof(BoxCollider));
        Prefab("Prefabs/MineGenerator", null, typeof(MineGenerator));
        foreach (Type mine in new[] { typeof(Mine), typeof(InvisibleMine) })
            Resources.prefabs[mine.Name] = () =>
            {
                GameObject g = Asset(mine.Name, null, new[] { mine, typeof(BoxCollider), typeof(MeshRenderer), typeof(AudioSource) });
                g.GetComponent<BoxCollider>().isTrigger = true;
                return g;
            };
        Prefab("MinePlace", null, typeof(MinePlace));
        // The electromagnetic laser, whose hit runs ElectromagneticAttack's stun (category 14).
        Resources.prefabs["Prefabs/LaserBullet"] = () =>
        {
            GameObject g = Asset("LaserBullet", "Bullet", new[] { typeof(LaserBullet), typeof(LineRenderer), typeof(BoxCollider) });
            g.GetComponent<LaserBullet>().abilityCategoryID = 14;
            return g;
        };
        Prefab("Prefabs/OverloadArcLine", null, typeof(OverloadArcLine), typeof(LineRenderer));
        // A slot of the ability bar: its cooldown overlay and three level lights.
        Engine.prefabFields["AbilityPanel.abilityItemPrefabs"] = () =>
        {
            GameObject g = Asset("abilityItem", null, new[] { typeof(AbilityItemPanel) });
            AbilityItemPanel item = g.GetComponent<AbilityItemPanel>();
            item.coolingImage.gameObject.AddComponent<CoolingImage>();
            item.levelIndicators = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                item.levelIndicators[i] = Engine.BuildAsset("level" + i, typeof(UnityEngine.UI.Image));
                item.levelIndicators[i].transform.SetParent(g.transform, false);
            }
            return g;
        };
        // Prefabs that fields hold and the game spawns by their name.
        foreach (string field in new[] { "ControllerBase.CratePrefabs:Crate", "ControllerBase.MinePlacePrefabs:MinePlace", "MineGenerator.minePerfab:Mine",
            "MinePlace.minePrefab:InvisibleMine" })
        {
            string path = field.Split(':')[1];
            Engine.prefabFields[field.Split(':')[0]] = () => Resources.Load<GameObject>(path);
        }
    }

    /// <summary>A pickup (tag "Prop") with its data ID, moved to the tank by its PropMoveHandle.</summary>
    static void Pickup(string path, int id, Type type)
    {
        Resources.prefabs[path] = () =>
        {
            GameObject g = Asset(System.IO.Path.GetFileName(path), "Prop", new[] { type, typeof(PropMoveHandle), typeof(BoxCollider) });
            type.GetField("ID").SetValue(g.GetComponent(type), id);
            g.GetComponent<BoxCollider>().isTrigger = true;
            return g;
        };
    }
}
