// The host's scene table: "Defense" (escort the tank princess through waves) and the princess prefab.
using BelvoTix;
using Tanks.CameraControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    static partial void Defense()
    {
        // DefenseController spawns the princess by the name of its prefab field.
        TankPrefab("Princess", "Enemy", typeof(Enemy));
        Shared("DefenseController.princessPerfabs", "Princess");

        SceneManager.scenes["Defense"] = () =>
        {
            Root("Controller", typeof(DefenseController));
            BattleScene(typeof(DefenseUIController), 200);
            // The end canvas stays hidden until DefenseUIController.ShowSuccessPanel hides "UI" and shows it.
            GameObject end = Root("gameEndUICanvas");
            Child(end, "defenseSuccessPanel", typeof(DefenseSuccessPanel), typeof(UIPanelBase));
            end.SetActive(false);
        };
    }
}
