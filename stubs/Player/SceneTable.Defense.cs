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
            GameObject ui = Root("UI", typeof(DefenseUIController), typeof(UIControllerExtend));
            Child(ui, "abiltyPanel", typeof(AbilityPanel));
            Child(ui, "baseAbilityPanel", typeof(BaseAbilityPanel)).SetActive(false);
            Child(ui, "firePanel", typeof(FirePanel));
            Child(ui, "battleSkillInfoPanel", typeof(BattleSkillInfoPanel));
            GameObject setPanel = Child(ui, "setPanel", typeof(SetPanel), typeof(UIPanelBase));
            foreach (string button in new[] { "btnCancel", "btnClose" }) Child(Child(setPanel, button), "Text", typeof(Text));
            setPanel.SetActive(false);
            Child(Child(Root("HealthDisplay"), "Fill Area"), "HealthFill", typeof(Image));
            // The end canvas stays hidden until DefenseUIController.ShowSuccessPanel hides "UI" and shows it.
            GameObject end = Root("gameEndUICanvas");
            Child(end, "defenseSuccessPanel", typeof(DefenseSuccessPanel), typeof(UIPanelBase));
            end.SetActive(false);

            Root("CameraRig", typeof(CameraFollow));
            Root("Main Camera", typeof(Camera), typeof(ScreenShakeController), typeof(CameraManager));
            Root("Sound", typeof(AudioSource)).tag = "Sound";
            Root("SceneFader", typeof(SceneFader));
            GameObject plane = Root("Plane", typeof(BoxCollider));
            plane.tag = "Plane";
            plane.layer = LayerMask.NameToLayer("Plane");
            plane.GetComponent<BoxCollider>().center = new Vector3(0, -0.5f, 0);
            plane.GetComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        };
    }
}
