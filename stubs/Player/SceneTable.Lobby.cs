// The host's scene table: the lobby scene "Main" (lobby tank, buildings, tank preview, tank factory, settings) and the
// tank-factory prefabs.
using BelvoTix;
using Tanks.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    static partial void Lobby()
    {
        foreach (string tank in new[] { "Tank1", "Tank2", "Tank3" })
            Prefab("Tanks/Display/" + tank, null, typeof(TankDisplay));
        Prefab("Prefabs/ColorSelectItem", null, typeof(ColorSelectItem), typeof(Image));
        PrefabField("DecorationSelectPanelUIController.itemPrefab", null, typeof(DecorationItem), typeof(Toggle));

        // A Unity scene comes from a scene asset; this delegate builds it in code instead, so only
        // the objects and components named below exist, with no meshes, materials or artwork.
        SceneManager.scenes["Main"] = () =>
        {
            GameObject ui = Root("UI", typeof(MainUIController));
            Root("Controller", typeof(MainController));
            Root("CameraRig", typeof(CameraFollow));
            Root("Main Camera", typeof(Camera), typeof(CameraManager));
            Root("TankRotator", typeof(TankRotator));
            Root("MainTankPreview", typeof(MainTankPreview), typeof(RenderTextureConsumer));
            for (int i = 0; i < 8; i++)
            {
                GameObject building = Root("Building" + i, typeof(BuildingControl), typeof(BoxCollider));
                building.GetComponent<BuildingControl>().buildIndex = i;
                building.GetComponent<BoxCollider>().isTrigger = true;
                building.transform.position = new Vector3(-70 + 20 * i, 0, 40);
                building.transform.localScale = new Vector3(10, 10, 10);
            }
            // The panels of other areas that MainUIController opens start closed.
            foreach (string panel in new[] { "storePanel", "signinPanel", "invitePanel", "friendPanel", "suppliesPanel", "runePanel", "compositeRunePanel", "gemBuyPanel", "goldBuyPanel" })
                Child(ui, panel).SetActive(false);
            Child(ui, "defenseWindow", typeof(DefenseWindow), typeof(UIPanelBase)).SetActive(false);
            Child(ui, "MoreButtonsPanel", typeof(MoreButtonsPanelViewModel));
            Child(ui, "rankPanel", typeof(RankPanel)).SetActive(false);

            GameObject settings = Child(ui, "mainSetPanel", typeof(MainSetPanel), typeof(UIPanelBase));
            Child(Child(settings, "btnQuit", typeof(Button)), "Text", typeof(Text));
            settings.SetActive(false);

            GameObject factory = Child(ui, "tankFactoryPanel", typeof(TankSelectPanelUIController));
            GameObject cost = Child(factory, "costInSelectButton");
            Child(cost, "Gears", typeof(Image));
            Child(cost, "Text", typeof(Text));
            Child(factory, "tankPreview", typeof(RenderTextureConsumer));
            Child(factory, "skillLevelUpPanel", typeof(SkillLevelUpPanel)).SetActive(false);
            SkillPanel skills = Child(factory, "skillPanel", typeof(SkillPanel)).GetComponent<SkillPanel>();
            skills.icons = new System.Collections.Generic.List<Image>();
            skills.btns = new System.Collections.Generic.List<Button>();
            skills.skillToggles = new System.Collections.Generic.List<SkillSelectToggle>();
            for (int i = 0; i < 6; i++)
            {
                GameObject icon = Child(skills.gameObject, "icon" + i, typeof(Image), typeof(SkillSelectToggle));
                Child(icon, "Text", typeof(Text));
                icon.GetComponent<SkillSelectToggle>().Tag = i;
                skills.icons.Add(icon.GetComponent<Image>());
                skills.skillToggles.Add(icon.GetComponent<SkillSelectToggle>());
                GameObject button = Child(skills.gameObject, "btn" + i, typeof(Button));
                Child(button, "Text", typeof(Text));
                skills.btns.Add(button.GetComponent<Button>());
            }
            // Open with the factory: its first showPanel reads the tabs before showing it. The first item of the list
            // is the "remove" entry (no data); the tabs are the four categories in order.
            GameObject decorations = Child(factory, "decorationSelectPanel", typeof(DecorationSelectPanelUIController));
            Child(Child(decorations, "contentPanel", typeof(ToggleGroup)), "removeItem", typeof(DecorationItem), typeof(Toggle));
            GameObject tabs = Child(decorations, "switchPanel");
            for (int i = 0; i < 4; i++)
                Child(tabs, "tab" + i, typeof(Button), typeof(Image));
            factory.SetActive(false);
            Child(ui, "colorPreviewPanel", typeof(ColorPreviewPanelController)).SetActive(false);
        };
    }
}
