/*
 * Drives the Training scene end to end. Each test starts a fresh battle through Training, then
 * acts on it: it steers the player's tank with the virtual joystick axis and the fire panel's
 * pointer events, and it spawns enemies, cubes and shells through TrainingController or
 * Instantiate. It then advances time with Host.Wait and checks life, score, experience, UI and
 * scene changes. Computer places a stationary enemy on the +x line that Fire's drag reaches, so
 * the shooting tests hit it without aiming. Blast skips the panel and drops a shell right on a
 * target, so the damage test can change armour, penetration, crit, dodge and lifesteal one at a
 * time.
 */
using System.Linq;
using BelvoTix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
    /// <summary>A first start: a guest's save, then Training through Loading, as SplashUIController.StartGame sends it.</summary>
    private static Tank Training()
    {
        return Host.Battle<Tank>(ModeCategory.Training);
    }

    /// <summary>A computer enemy at x along the line the drag below aims at, standing, with no regeneration or luck.</summary>
    private static Enemy Computer(float x)
    {
        Enemy enemy = Host.Find<TrainingController>().SpawSingleComputer(new Vector3(x, 0.01f, 0), 1f);
        Host.Wait(0.05f);
        // With recovery and dodge at zero, every change to its life comes from the shots alone,
        // and zero speed keeps it on the spot the drag aims at.
        enemy.LifeRecovery = 0;
        enemy.DodgeChance = 0;
        enemy.MoveSpeed = 0;
        return enemy;
    }

    /// <summary>The fire panel's press, drag (px up-right) and release, held for half a second.</summary>
    private static void Fire(float dragX, float dragY)
    {
        EventTriggerListener panel = Host.Find<FirePanel>().GetComponent<EventTriggerListener>();
        // Each pointer event goes through Host.Press. The drag from the origin to (46.25, 80.1) is
        // √(46.25² + 80.1²) ≈ 92.5 px long, 60° above the screen's horizontal.
        Host.Press(() => panel.OnPointerDown(new PointerEventData { position = Vector2.zero }));
        Host.Press(() => panel.OnDrag(new PointerEventData { position = new Vector2(dragX, dragY) }));
        Host.Wait(0.5f);
        Host.Press(() => panel.OnPointerUp(new PointerEventData { position = new Vector2(dragX, dragY) }));
    }

    [Fact]
    public void Training_spawns_my_tank_and_the_joystick_drives_it()
    {
        Tank tank = Training();

        Assert.Equal("Training", SceneManager.activeSceneName);
        Assert.True(ObteZo.ObteZowork.OffLine);
        Assert.Equal(730, tank.Life);            // TankData 1 at level 1: 1000 x (0.7 + 0.3 / 10)
        Assert.Equal(18f, Camera.main.orthographicSize);
        Assert.Same(tank.transform, Host.Find<CameraFollow>().m_TankToFollowTransform);
        Assert.Equal(6, Host.Find<AbilityPanel>().transform.childCount);

        // Full forward on the virtual stick for one second. Ending 4 to 6 units from the origin
        // means the tank covered about 5 units, and the camera must sit exactly on it.
        CnControls.CnInputManager.SetAxis("Vertical", 1);
        Host.Wait(1f);
        CnControls.CnInputManager.SetAxis("Vertical", 0);
        Assert.InRange(tank.transform.position.magnitude, 4f, 6f);
        Assert.Equal(tank.transform.position, Host.Find<CameraFollow>().transform.position);
    }

    [Fact]
    public void A_shell_fired_from_the_panel_lands_and_hurts_the_enemy_there()
    {
        Tank tank = Training();
        Enemy enemy = Computer(10);
        int life = enemy.Life;

        Fire(46.25f, 80.1f);                     // 92.5 px: range 10, toward +x
        // Firing starts the reload at once, and a Bullet exists before it lands. The 1.5 s wait
        // covers its flight and burst.
        Assert.Equal("RELOADING", tank.reloadingText.text);
        Assert.NotNull(Host.Find<Bullet>());
        Host.Wait(1.5f);

        Assert.Null(Host.Find<TrainingTurret>());    // in the same blast
        Assert.True(enemy.Life < life);
        // The health bar's fill is kept in step with the remaining share of life, compared to
        // three decimals.
        Assert.Equal((float)enemy.Life / enemy.LifeBase, enemy.GetComponent<TankHealth>().fillImage.fillAmount, 3);

        // Pressed again while reloading: no aim starts.
        Host.Find<FirePanel>().GetComponent<EventTriggerListener>().OnPointerDown(new PointerEventData());
        Assert.False(tank.slider.gameObject.activeSelf);
    }

    [Fact]
    public void Destroying_the_turret_ends_the_training_and_opens_offline_Melee_in_the_lobby()
    {
        Training();
        Fire(46.25f, 80.1f);                     // the turret at range 10, toward +x
        Host.Wait(1.5f);
        // After the turret falls, the tip with text key 42 shows and every mission hand is hidden.
        // Five more seconds bring the game back to the Main lobby.
        Assert.Equal(GameData.getText("42"), Host.Tip());
        Assert.DoesNotContain(Host.Find<TrainingUIController>().missionHands, h => h.activeSelf);
        Host.Wait(5f);

        Assert.Equal("Main", SceneManager.activeSceneName);
        // Reload rereads the stored prefs, so the check sees the saved IsTraining of 1 rather than
        // only what is in memory.
        PlayerPrefs.Reload();
        Assert.Equal(1, GlobalManager.getUserData().IsTraining);
        // Standing the lobby character on Building1 for two seconds enters Melee, still offline.
        Host.Find<MainController>().character.transform.position = GameObject.Find("Building1").transform.position;
        Host.Wait(2f);
        Assert.Equal("Melee", SceneManager.activeSceneName);
        Assert.True(ObteZo.ObteZowork.OffLine);
    }

    [Fact]
    public void A_kill_scores_and_shows_the_notice()
    {
        Tank tank = Training();
        Enemy enemy = Computer(10);
        // Life 1 makes a single shell a kill.
        enemy.Life = 1;

        Fire(46.25f, 80.1f);
        Host.Wait(1.5f);

        Assert.Null(Host.Find<Enemy>());
        Assert.Equal(1, tank.KillCount);
        // One kill gives 40 score and 40 experience, and a notice names the enemy alongside the
        // text for key 45.
        Assert.Equal(40, tank.TotalScore);
        Assert.Equal(40, tank.Experience);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text.Contains(enemy.NickName) && t.text.Contains(GameData.getText("45")));
    }

    [Fact]
    public void A_cube_that_completes_a_level_offers_three_upgrades_and_one_is_taken()
    {
        Tank tank = Training();
        TrainingController tc = Host.Find<TrainingController>();
        tc.SpawSingleExperienceCube(new Vector3(3, 0.5f, 0));
        Host.Wait(0.5f);
        // A cube is worth 10 experience and leaves experienceCubes once taken.
        Assert.Equal(10, tank.Experience);
        Assert.Empty(tc.experienceCubes);

        // 45 + 10 = 55 reaches level 2 with 5 left over, so level 1 needed 50. The level-up then
        // offers exactly three BaseAbilityButton choices.
        tank.Experience = 45;
        tc.SpawSingleExperienceCube(new Vector3(3, 0.5f, 0));
        Host.Wait(0.5f);
        Assert.Equal(2, tank.Level);
        Assert.Equal(5, tank.Experience);
        BaseAbilityButton[] choices = Object.FindObjectsOfType<BaseAbilityButton>();
        Assert.Equal(3, choices.Length);

        BaseAbilityButton pick = choices[0];
        int life = tank.LifeBase;
        // Clicking a choice closes the panel and records rank 1 for that ability ID. ID 1 also
        // raises LifeBase.
        Host.Press(pick.Click);
        Assert.Null(Host.Find<BaseAbilityPanel>());
        Assert.Equal(1, tank.baseAbilityDic[pick.ID]);
        if (pick.ID == 1) Assert.True(tank.LifeBase > life);
    }

    [Fact]
    public void A_tank_that_collects_a_cube_still_drives_at_its_speed()
    {
        Tank tank = Training();
        // The cube lies at z = 3 on the forward path. After a second the tank has taken it and
        // still covered the same 4 to 6 units as the joystick test.
        Host.Find<TrainingController>().SpawSingleExperienceCube(new Vector3(0, 0.5f, 3));
        CnControls.CnInputManager.SetAxis("Vertical", 1);
        Host.Wait(1f);
        CnControls.CnInputManager.SetAxis("Vertical", 0);
        Assert.Equal(10, tank.Experience);
        Assert.InRange(tank.transform.position.magnitude, 4f, 6f);
    }

    [Fact]
    public void The_stats_panel_shows_my_tanks_numbers()
    {
        Tank tank = Training();
        Assert.Null(Host.Find<TankPropertyPanel>());
        // The panel is absent until its UIPanelBase is shown. Its text lists power, move speed,
        // reload speed and life, in that order.
        Host.Press(() => Host.Find<TrainingUIController>().transform.Find("TankPropertyPanel").GetComponent<UIPanelBase>().Show(true));
        Assert.Equal(string.Format("攻击力：{0} 移动速度{1} 装弹速度{2} 血量{3}", tank.Power, tank.MoveSpeed, tank.ShootSpeed, tank.Life),
            Host.Find<TankPropertyPanel>().txtProperty.text);
    }

    [Fact]
    public void Computer_enemies_spawn_chase_and_fire_and_the_turret_comes_one_at_a_time()
    {
        Tank tank = Training();
        Enemy enemy = Computer(30);
        Assert.False(string.IsNullOrEmpty(enemy.NickName));
        Assert.Contains(enemy, Host.Find<TrainingController>().enemys);

        // It finds me within its 45 u search, keeps within 35 u and shells me once reloaded.
        bool found = false, fired = false;
        // Up to 150 steps of 0.1 s, 15 s in all, stopping once the enemy has targeted the tank and
        // a Bullet it owns has been seen.
        for (int i = 0; i < 150 && !(found && fired); i++)
        {
            Host.Wait(0.1f);
            found |= enemy.target == tank.gameObject;
            fired |= Object.FindObjectsOfType<Bullet>().Any(b => b.parentObj == enemy.gameObject);
        }
        Assert.True(found && fired);

        TrainingController tc = Host.Find<TrainingController>();
        // Two turret ticks in a row must still leave a single TurretNPC.
        tc.SceneTurretHandeInterval();
        Host.Wait(0.1f);
        tc.SceneTurretHandeInterval();
        Host.Wait(0.1f);
        Assert.Single(GameObject.FindGameObjectsWithTag("TurretNPC"));
    }

    /// <summary>A shell bursting just above the target (blast radius 1000, so distance costs almost nothing): the life it takes.</summary>
    private static int Blast(Tank shooter, Enemy target, int power)
    {
        int before = target.Life;
        // The shell starts 0.6 above the target. With explosionRange 1000 that gap costs only a
        // point or so, which is why the checks allow slack.
        Bullet shell = Object.Instantiate(shooter.bulletPrefabs, target.transform.position + new Vector3(0, 0.6f, 0), Quaternion.identity).GetComponent<Bullet>();
        shell.power = power;
        shell.parentObj = shooter.gameObject;
        shell.explosionRange = 1000;
        Host.Wait(0.05f);
        // Only the target's loss is returned, and a single 0.05 s wait must be enough for the
        // shell to fall and burst.
        return before - target.Life;
    }

    [Fact]
    public void Damage_follows_armour_penetration_crit_and_dodge()
    {
        Tank tank = Training();
        Enemy enemy = Computer(20);
        // Even with the extra collider, a tank spread over two boxes takes the hit once, so 1000
        // power costs at most 1000.
        enemy.gameObject.AddComponent<BoxCollider>();   // a second box (hull and turret): still one hit
        // Life 100000 keeps the enemy alive through every blast. Crit, penetration and lifesteal
        // start off so each effect can be switched on alone.
        enemy.LifeBase = enemy.Life = 100000;
        tank.CritChance = 0;
        tank.ArmorPenetration = 0;
        tank.Vampire = 0;

        enemy.Armor = 0;
        Assert.InRange(Blast(tank, enemy, 1000), 998, 1000);
        enemy.Armor = 50;                        // 3 / (1 + 3) blocked
        Assert.InRange(Blast(tank, enemy, 1000), 248, 250);
        // Penetration 0.4 leaves 50 × 0.6 = 30 armour, letting 1000 / 2.8 ≈ 357 through.
        tank.ArmorPenetration = 0.4f;            // armour 30: 1.8 / 2.8 blocked
        Assert.InRange(Blast(tank, enemy, 1000), 355, 357);
        tank.ArmorPenetration = 0;
        enemy.Armor = 0;
        tank.CritChance = 1;
        // A certain crit doubles 1000 to 2000. Dodge 1 then cancels the hit entirely.
        Assert.InRange(Blast(tank, enemy, 1000), 1997, 2000);
        tank.CritChance = 0;
        enemy.DodgeChance = 1;
        Assert.Equal(0, Blast(tank, enemy, 1000));

        // Lifesteal 0.5 on a 100-point hit heals the shooter by 50, taking it from 100 to about
        // 150.
        tank.Vampire = 0.5f;
        tank.Life = 100;
        enemy.DodgeChance = 0;
        Blast(tank, enemy, 100);
        Assert.InRange(tank.Life, 148, 150);

        // A crit doubles the hit on each tank of the blast, not the shell's power for the next one.
        Enemy second = Computer(22);
        second.LifeBase = second.Life = 100000;
        second.Armor = 0;
        tank.CritChance = 1;
        // Crit stays at 1, and the second enemy, 2 units away in the same blast, takes the same
        // doubled hit. If the first crit compounded into the power, it would lose about 4000.
        Assert.InRange(Blast(tank, enemy, 1000), 1990, 2000);
        Assert.InRange(100000 - second.Life, 1990, 2000);

        // The incendiary shell too hits the two-box tank once.
        int life = enemy.Life;
        // The HorizontalBullet comes from its Resources path. bulletRange is raised too, and crit
        // is still 1, hence the doubled loss.
        HorizontalBullet fire = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Shell/Ranshaodan"), enemy.transform.position + new Vector3(0, 0.6f, 0), Quaternion.identity).GetComponent<HorizontalBullet>();
        fire.power = 1000;
        fire.parentObj = tank.gameObject;
        fire.explosionRange = fire.bulletRange = 1000;
        Host.Wait(0.05f);
        Assert.InRange(life - enemy.Life, 1990, 2000);
    }
}
