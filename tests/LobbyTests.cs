/*
 * Drives the lobby in the Main scene the way a player would. Host.Lobby builds the lobby for a
 * saved player, optionally changed by a setup callback, and returns that player's UserData.
 * Callbacks are fired through Host.Press, and results are read back from UserData, GlobalManager
 * statics and scene objects. The helpers open the tank factory, accept the confirm panel that is
 * up, read a Text field by reflection and park the lobby tank on a building for one frame. Many
 * tests chain presses whose outcome depends on the step before, such as the tank the factory shows
 * or the gold left, so the order of presses matters.
 */
using System;
using System.Linq;
using BelvoTix;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Opens the factory from the main UI and returns its controller. The preview test reopens the
    /// panel with a second call and keeps using the controller it got from the first call.
    /// </summary>
    private static TankSelectPanelUIController Factory()
    {
        Host.Press(() => Host.Find<MainUIController>().ShowTankFactoryPanel());
        return Host.Find<TankSelectPanelUIController>();
    }

    /// <summary>
    /// Presses OK on the confirm panel Host finds, so it has to follow the press that raised that
    /// dialog.
    /// </summary>
    private static void Confirm() { Host.Press(() => Host.Find<ConfirmPanel>().OKClick()); }

    /// <summary>
    /// Looks up a public field by name on the component's runtime type and casts its value to a UI
    /// Text. A misspelled name gives a null FieldInfo, so the call throws, and a field of another
    /// type fails the cast.
    /// </summary>
    private static string Text(Component owner, string field)
    {
        return ((UnityEngine.UI.Text)owner.GetType().GetField(field).GetValue(owner)).text;
    }

    /// <summary>
    /// Moves the lobby tank onto the object named "Building" plus the number and runs one frame, so
    /// that building reacts as if the tank had driven in. Callers read the tip or panel it leaves
    /// straight afterwards.
    /// </summary>
    private static void DriveInto(int building)
    {
        GameObject tank = Host.Find<MainController>().character;
        tank.transform.position = GameObject.Find("Building" + building).transform.position;
        Engine.Frame();
    }

    [Fact]
    public void JoystickDrivesTheLobbyTankAndTheCameraFollows()
    {
        Host.Lobby();
        GameObject tank = Host.Find<MainController>().character;
        // Full forward stick for one second has to carry the tank more than 5 units from the
        // origin. The axis is set back to 0 before the checks.
        CnControls.CnInputManager.SetAxis("Vertical", 1);
        Host.Wait(1);
        CnControls.CnInputManager.SetAxis("Vertical", 0);
        Assert.True(tank.transform.position.magnitude > 5);
        // The camera rig is expected at exactly the tank's position, with no offset.
        Assert.Equal(tank.transform.position, GameObject.Find("CameraRig").transform.position);
    }

    [Fact]
    public void BuildingsStartModesBehindTheirGatesAndOpenPanels()
    {
        Host.Lobby();
        // For a new player, buildings 3, 1 and 7 only show a gate tip from the text table and
        // leave modeCategory at None. Buildings 4 and 5 open the factory and settings panels.
        DriveInto(3);
        Assert.Equal(GameData.getText("28"), Host.Tip());
        DriveInto(1);
        Assert.Equal(GameData.getText("37"), Host.Tip());
        DriveInto(7);
        Assert.Equal(GameData.getText("29"), Host.Tip());
        Assert.Equal(ModeCategory.None, GlobalManager.modeCategory);
        DriveInto(4);
        Assert.True(Host.Find<TankSelectPanelUIController>() != null);
        DriveInto(5);
        Assert.True(Host.Find<MainSetPanel>() != null);

        // With rank 24 and training done, the same buildings start modes. Building 7 picks the
        // Defense scene, 3 the Team category, and 1 the offline category with the Melee scene.
        Host.Lobby(u => { u.Rank = 24; u.IsTraining = 1; });
        DriveInto(7);
        Assert.Equal("Defense", GlobalManager.loadingSceneName);
        DriveInto(3);
        Assert.Equal(ModeCategory.Team, GlobalManager.modeCategory);
        DriveInto(1);
        Assert.Equal(ModeCategory.OffLine, GlobalManager.modeCategory);
        Assert.Equal("Melee", GlobalManager.loadingSceneName);
    }

    [Fact]
    public void TheTankChosenInTheFactoryIsTheLobbyTankAndStaysInThePreview()
    {
        // Tank index 1 is unlocked in setup, so choosing it raises no purchase dialog.
        Host.Lobby(u => u.Heros[1].IsUnLocked = true);
        TankSelectPanelUIController factory = Factory();
        // Each ChangeTank(1) steps one tank on from the one shown, here from index 0 to index 1,
        // whose prefab is Tank2.
        Host.Press(() => factory.ChangeTank(1));
        Host.Press(factory.SelectTankBattle);
        // Choosing it has to replace the lobby tank, leaving a single Tank in the scene, and the
        // camera has to follow the new tank's transform.
        Assert.Equal("Tank2(Clone)", UnityEngine.Object.FindObjectsOfType<Tank>().Single().name);
        Assert.Same(Host.Find<MainController>().character.transform, Host.Find<CameraFollow>().m_TankToFollowTransform);

        Factory();
        Host.Press(() => factory.ChangeTank(1));    // tank 3 looked at, not chosen
        // Hiding the panel without selecting has to put the battle tank back in the preview and
        // leave the lobby tank unchanged.
        Host.Press(factory.hideFactoryPanel);
        Assert.Equal("Tank2(Clone)", Host.Find<Tanks.UI.TankRotator>().GetComponentInChildren<TankDisplay>().name);
        Assert.Equal("Tank2(Clone)", UnityEngine.Object.FindObjectsOfType<Tank>().Single().name);
    }

    [Fact]
    public void PreviewShowsTheBattleTankInItsColourAndGuestsSeeTheWechatBind()
    {
        // Hero 0 is the battle tank here, so colour id 2 has to show on the preview body as the
        // hex colour checked below.
        Host.Lobby(u => { u.Heros[0].CurrentColorID = 2; u.IsGuest = true; GlobalManager.isWechatInstalled = true; });
        TankDisplay display = Host.Find<Tanks.UI.TankRotator>().GetComponentInChildren<TankDisplay>();
        Assert.Equal(ColorUtils.hexToColor("#3F7CD9"), display.bodyRenderer.material.color);
        // The bind button is shown to a guest when the install flag is set.
        Assert.True(Host.Find<MoreButtonsPanelViewModel>().bindWechatButton.activeSelf);
        // A non-guest with the same flag must not see the button.
        Host.Lobby(u => GlobalManager.isWechatInstalled = true);
        Assert.False(Host.Find<MoreButtonsPanelViewModel>().bindWechatButton.activeSelf);
    }

    [Fact]
    public void BuyALockedTankWithGoldOrGemsOrGoToTheStore()
    {
        UserData user = Host.Lobby();
        TankSelectPanelUIController factory = Factory();
        // Steps to tank index 1, which a new player has locked, so SelectTankBattle opens a
        // purchase dialog instead of choosing it.
        Host.Press(() => factory.ChangeTank(1));
        Host.Press(factory.SelectTankBattle);
        // Accepting with too little gold raises a shortage message. Accepting that message opens
        // the store and leaves the tank locked.
        Confirm();
        Assert.Contains("金币不足", Host.Find<ConfirmPanel>().txtContent.text);
        Confirm();
        Assert.True(Host.Find<MainUIController>().storePanel.activeSelf);
        Assert.False(user.Heros[1].IsUnLocked);

        // With 5100 gold the purchase leaves 100, so tank index 1 costs 5000 gold.
        user.Gold = 5100;
        Host.Press(factory.SelectTankBattle);
        Confirm();
        Assert.True(user.Heros[1].IsUnLocked);
        Assert.Equal(100, user.Gold);
        // The next step reaches index 2, which is priced in gems. With 300 gems the purchase
        // leaves 0.
        Host.Press(() => factory.ChangeTank(1));
        Host.Press(factory.SelectTankBattle);
        Confirm();
        Assert.Contains("宝石不足", Host.Find<ConfirmPanel>().txtContent.text);
        user.CurrencyGem = 300;
        Host.Press(factory.SelectTankBattle);
        Confirm();
        Assert.Equal(0, user.CurrencyGem);
        // Selecting the tank that is now owned makes it the battle tank in place of index 0 and
        // closes the factory.
        Host.Press(factory.SelectTankBattle);
        Assert.True(user.Heros[2].IsBattle && !user.Heros[0].IsBattle);
        Assert.False(factory.gameObject.activeSelf);
    }

    [Fact]
    public void LevelUpCostsMoreGoldEachLevelUpToTen()
    {
        UserData user = Host.Lobby(u => u.Gold = 20000);
        TankSelectPanelUIController factory = Factory();
        // The level-up cost rises by 200 per level: 100, 300, 500 and so on.
        Assert.Equal("100", Text(factory, "txtLevelUpGoldCount"));
        Host.Press(factory.LevelUpButtonClick);
        Assert.Equal("+1级别 +1技能点", Host.Tip());
        Assert.Equal("300", Text(factory, "txtLevelUpGoldCount"));
        Assert.Equal(19900, user.Gold);
        // One earlier press plus eight in this loop make nine, taking the tank from level 1 to 10.
        // That costs 100 x (1+3+...+17) = 8100 gold and earns one skill point per level.
        for (int i = 2; i < 10; i++) Host.Press(factory.LevelUpButtonClick);
        Assert.Equal(10, user.Heros[0].Level);
        Assert.Equal(9, user.Heros[0].SkillPoint);
        Assert.Equal(20000 - 100 * 81, user.Gold);
        // At level 10 the button label changes to the max-level text.
        Assert.Equal("满级", factory.btnLevelUp.GetComponentInChildren<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void SkillUpgradeSpendsAPointAndShards()
    {
        UserData user = Host.Lobby(u => u.ShardCount = 120);
        TankSelectPanelUIController factory = Factory();
        // With no skill points, the upgrade only shows a hint tip.
        Host.Press(() => factory.SkillLevelUp(0));
        Assert.Equal("升级坦克获得技能点！", Host.Tip());
        // With two points, the first skill level costs 50 shards (120 to 70). The next level is
        // shown as 100, which 70 cannot cover, so the second attempt raises the shortage dialog
        // and keeps one point.
        user.Heros[0].SkillPoint = 2;
        Host.Press(() => factory.SkillLevelUp(0));
        SkillLevelUpPanel panel = Host.Find<SkillLevelUpPanel>();
        Assert.Equal("50", panel.txtShardCount.text);
        Host.Press(panel.LevelUp);
        Assert.Equal(1, SkillPanel.GetTankSkillLevel(1, 1));
        Assert.Equal(70, user.ShardCount);
        Assert.Equal("100", panel.txtShardCount.text);
        Host.Press(panel.LevelUp);
        Assert.Contains("材料不足", Host.Find<ConfirmPanel>().txtContent.text);
        Assert.Equal(1, user.Heros[0].SkillPoint);
    }

    [Fact]
    public void BuyAColourOrCancelItsPreview()
    {
        UserData user = Host.Lobby();
        Factory();
        ColorSelectItem[] items = UnityEngine.Object.FindObjectsOfType<ColorSelectItem>();
        // Colour item 0 opens a preview, and cancelling it has to leave the current colour at 0.
        Host.Press(items[0].onButtonClick);
        ColorPreviewPanelController preview = Host.Find<ColorPreviewPanelController>();
        Host.Press(preview.onCancelClicked);
        Assert.Equal(0, user.Heros[0].CurrentColorID);

        // Item 1 is colour id 2. Unlocking and confirming it adds 2 to the owned colours, makes it
        // current and leaves 400 gold.
        Host.Press(items[1].onButtonClick);
        Host.Press(preview.onUnlockClicked);
        Confirm();
        Assert.Equal(new[] { 2 }, user.Colors.ToArray());
        Assert.Equal(400, user.Gold);
        Assert.Equal(2, user.Heros[0].CurrentColorID);
        Assert.Equal(GameData.getText("61"), Host.Tip());
    }

    [Fact]
    public void TryOnBuyAndSaveDecorations()
    {
        // Decoration 1 is owned from setup, so toggling item 1 needs no purchase, while item 2
        // raises the buy dialog. After buying it, 300 gold remain.
        UserData user = Host.Lobby(u => u.Decorations.Add(1));
        TankSelectPanelUIController factory = Factory();
        Host.Press(factory.showDecorationSelectPanel);
        DecorationItem[] items = Host.Find<DecorationSelectPanelUIController>().contentPanel.GetComponentsInChildren<DecorationItem>();
        Host.Press(() => items[1].onToggleValueChange(true));
        Host.Press(() => items[2].onToggleValueChange(true));
        Confirm();
        Assert.Equal(new[] { 1, 2 }, user.Decorations.ToArray());
        Assert.Equal(300, user.Gold);
        Assert.Equal("+3威力", items[2].txtAttribute.text);
        // Closing the panel asks whether to save, and confirming has to leave only decoration 2
        // worn by hero 0.
        Host.Press(() => items[2].onToggleValueChange(true));
        Host.Press(Host.Find<DecorationSelectPanelUIController>().closePanel);
        Confirm();
        Assert.Equal(new[] { 2 }, user.Heros[0].CurrentDecorations.ToArray());
    }

    [Fact]
    public void SettingsSaveSwitchesTheMixerTheJoystickAndTheLanguage()
    {
        UserData user = Host.Lobby();
        Host.Press(() => Host.Find<MainUIController>().ShowMainSetPanel());
        MainSetPanel settings = Host.Find<MainSetPanel>();
        // The mixer is a private field, read by reflection to check the volumes the toggles set.
        AudioMixer mixer = (AudioMixer)typeof(MainSetPanel).GetField("m_AudioMixer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(settings);
        // Setting isOn runs each toggle's handler without any press. Music and sound off have to
        // write 0 to the user flags and leave both mixer volumes at -80.
        settings.toggleMusic.isOn = false;
        settings.toggleSound.isOn = false;
        settings.toggleFlag.isOn = false;
        float music, sfx;
        mixer.GetFloat("MusicVolume", out music);
        mixer.GetFloat("SFXVolume", out sfx);
        Assert.Equal(new[] { 0, 0, 0, -80, -80 }, new[] { user.IsMusic, user.IsSound, user.IsShowFlag, (int)music, (int)sfx });
        // With the fixed toggle off, RockerControl has to store joystick type 2 in PlayerPrefs.
        settings.toggleFixed.isOn = false;
        Host.Press(settings.RockerControl);
        Assert.Equal(2, PlayerPrefs.GetInt(MainSetPanel.ROCKER_TYPE));
        // Switching to English saves the language and reloads Main. The old panel is destroyed, so
        // Unity's overloaded == makes it compare equal to null.
        settings.toggleEnglish.isOn = true;
        Engine.Frame();
        Assert.Equal((int)Language.English, GlobalManager.getUserData().Language);
        Assert.True(settings == null && SceneManager.activeSceneName == "Main");
        // The language is a static that outlives this test, so it is set back here.
        GlobalManager.language = Language.ChineseSimplified;
    }
}
