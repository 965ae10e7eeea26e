/*
 * Each test starts a training battle through Training with the chosen tank and, in most tests, a
 * computer enemy from Computer. It then casts abilities or places props and scene objects, lets
 * time pass with Host.Wait or Engine.Frame, and checks life, stats, buffs and which fire-panel
 * component is attached. Cast adds a level-1 ability straight to the tank without learning it;
 * only the first test learns a skill through a slot's level-up button. The last test needs no
 * battle: it sends every buff type through ToStuct and StuctToBuff and compares the fields.
 */
using System.Linq;
using BelvoTix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class AbilitiesTests
{
    /// <summary>Training through Loading with the given tank taken into battle, as the lobby leaves the save, without the
    /// practice turret, whose end would end the training.</summary>
    private static Tank Training(int tankID)
    {
        // Every hero's IsBattle is rewritten, not just the chosen one's, so only the hero whose ID
        // is tankID stays marked for battle, whatever the save had.
        Tank tank = Host.Battle<Tank>(ModeCategory.Training, u => { foreach (UserHeroData hero in u.Heros) hero.IsBattle = hero.ID == tankID; });
        // With no recovery, life does not drift upward between waits, which the exact life
        // assertions in every test rely on.
        tank.LifeRecovery = 0;
        Object.Destroy(Host.Find<TrainingTurret>().gameObject);
        return tank;
    }

    private static Enemy Computer(float x)
    {
        // The enemy stands on the x axis at the given x, so x is also its distance from the tank
        // whenever a test measures a range from the origin.
        Enemy enemy = Host.Find<TrainingController>().SpawSingleComputer(new Vector3(x, 0.01f, 0), 1f);
        // The short wait comes before the two fields are zeroed, so the zeroed values are the ones
        // in effect afterwards.
        Host.Wait(0.05f);
        enemy.LifeRecovery = 0;
        // Without this, a dodged shell or blast would leave life unchanged and break the damage
        // assertions.
        enemy.DodgeChance = 0;
        return enemy;
    }

    /// <summary>What a slot's button does once the skill is learnt: the ability of level 1, owned by the tank, cast.</summary>
    private static Ability Cast(Tank tank, int categoryID)
    {
        Ability ability = Ability.getSingle(categoryID, 1);
        ability.ReleaseUnit = tank;
        // Abilities that do not trigger at once stay only in this list, and run later when
        // tank.executeAbility is called with their trigger scene.
        tank.Abilitys.Add(ability);
        // Only abilities of this trigger scene are executed here; the hit-triggered ones (category
        // 11 and those in Hit_skills_run_on_every_shell_that_lands) are merely added.
        if (ability.AbilityCategory.TriggerScene == TriggerScene.即时触发) Host.Press(ability.execute);
        return ability;
    }

    /// <summary>The fire panel's press, drag toward +x to range 10, and release.</summary>
    private static void Fire()
    {
        EventTriggerListener panel = Host.Find<UIControllerExtend>().firePanel.GetComponent<EventTriggerListener>();
        Host.Press(() => panel.OnPointerDown(new PointerEventData { position = Vector2.zero }));
        Host.Press(() => panel.OnDrag(new PointerEventData { position = new Vector2(46.25f, 80.1f) }));
        Host.Wait(0.5f);
        // The release uses the same position as the drag, so the shot is aimed where the drag
        // ended, after half a second held there.
        Host.Press(() => panel.OnPointerUp(new PointerEventData { position = new Vector2(46.25f, 80.1f) }));
    }

    private static void Tap(AbilityItemPanel slot)
    {
        LongPressOrClickEventTrigger trigger = slot.abilityButton.GetComponent<LongPressOrClickEventTrigger>();
        trigger.OnPointerDown(new PointerEventData());
        // Down and up follow each other with no Host.Wait between them.
        Host.Press(() => trigger.OnPointerUp(new PointerEventData()));
    }

    [Fact]
    public void A_learnt_skill_casts_from_its_slot_then_cools_down()
    {
        Tank tank = Training(1);
        // The slot for category 1, the FirstAidKit the later comments name.
        AbilityItemPanel slot = Object.FindObjectsOfType<AbilityItemPanel>().First(s => s.categoryID == 1);
        // Life is set to 300 so that each +150 heal can be checked as an exact value.
        tank.Life = 300;
        Tap(slot);                                   // not learnt yet: nothing
        Assert.Equal(300, tank.Life);

        // Levelling up learns the skill; only after this does a tap cast it.
        Host.Press(slot.levelUpButtonClick);
        Tap(slot);
        Assert.Equal(450, tank.Life);                // FirstAidKit Lv1: +150
        Assert.True(slot.coolingImage.gameObject.activeSelf);
        Tap(slot);                                   // cooling down (20 s)
        Assert.Equal(450, tank.Life);
        // 23 s is longer than the 20 s cooldown, so the cooling image has time to go.
        Host.Wait(23f);
        Assert.False(slot.coolingImage.gameObject.activeSelf);
        Tap(slot);
        // The second cast heals again: 450 + 150 = 600.
        Assert.Equal(600, tank.Life);
    }

    [Fact]
    public void Timed_skills_raise_the_numbers_and_revert_when_they_expire()
    {
        Tank tank = Training(1);
        // Speed and power are taken before any buff, as the baseline for both the raised values
        // and the values after expiry.
        int speed = tank.MoveSpeed, power = tank.Power;
        Cast(tank, 3);                               // Shield 3 s
        Cast(tank, 4);                               // Violent: +50% speed, ramming 100, 5 s
        Cast(tank, 9);                               // LargeCaliberPower: +30% power, 8 s
        Cast(tank, 8);                               // FireSuppression: 3 extra shells, 8 s
        Assert.Equal(1f, tank.DodgeChance);
        // Half the base is added with integer division: a MoveSpeedBase of 11 would add 5.
        Assert.Equal(speed + tank.MoveSpeedBase / 2, tank.MoveSpeed);
        Assert.Equal(100, tank.CollisionDamage);
        // The cast truncates: a PowerBase of 55 gives 16.5, so 16 is added.
        Assert.Equal(power + (int)(tank.PowerBase * 0.3f), tank.Power);
        Assert.Equal(3, tank.SuppressionCount);

        // A set keeps each shell once across frames, so shells that are destroyed before a later
        // scan still count.
        System.Collections.Generic.HashSet<Bullet> shells = new System.Collections.Generic.HashSet<Bullet>();
        Fire();
        for (int i = 0; i < 60; i++) { shells.UnionWith(Object.FindObjectsOfType<Bullet>()); Engine.Frame(); }
        // Four shells: the normal one plus the 3 extra from FireSuppression.
        Assert.Equal(4, shells.Count);

        // At 3 s only the Shield has run out; the other three buffs still hold.
        Host.Wait(3f);
        Assert.Equal(0f, tank.DodgeChance);
        // At 8 s in total Violent (5 s) and the 8 s buffs have ended, so every number is back and
        // the buff list is empty.
        Host.Wait(5f);
        Assert.Equal(new[] { speed, 0, power, 0 }, new[] { tank.MoveSpeed, tank.CollisionDamage, tank.Power, tank.SuppressionCount });
        Assert.Empty(tank.Buffs);
    }

    [Fact]
    public void Strikes_hurt_and_stun_the_nearest_enemies()
    {
        Tank tank = Training(1);
        // At x = 8 the enemy is within SonicStrike's 12.
        Enemy enemy = Computer(8);
        foreach (Unit unit in new Unit[] { tank, enemy }) unit.gameObject.AddComponent<BoxCollider>();   // two boxes each
        int life = enemy.Life;
        tank.Life = 300;

        Cast(tank, 6);                               // SonicStrike: 100 and 1 s stun within 12
        // Only 100 is lost although the enemy has two boxes, so the strike hits each unit once.
        Assert.Equal(life - 100, enemy.Life);
        Assert.False(enemy.IsWalk);
        Host.Wait(0.5f);
        // Category 11 is not cast at once; setting its chance parameter to 1 makes the stun from
        // the hit certain.
        Cast(tank, 11).Params[0] = 1f;               // Hit: a second stun, 1 s from its shell
        tank.executeAbility(TriggerScene.子弹击中触发, new object[] { enemy });
        // Timeline: the first stun runs from 0 to 1 s and the second from 0.5 to 1.5 s. At 1.1 s
        // the enemy is still held, and at 1.6 s it walks again.
        Host.Wait(0.6f);                             // the first is over, the second holds
        Assert.False(enemy.IsWalk);
        Host.Wait(0.5f);
        Assert.True(enemy.IsWalk);

        Cast(tank, 7);                               // OverloadArc: 150 to the nearest within 20
        // 100 from SonicStrike plus 150 from OverloadArc makes 250.
        Assert.Equal(life - 250, enemy.Life);
        Assert.NotNull(Host.Find<OverloadArcLine>());
        Host.Wait(1f);
        Assert.Null(Host.Find<OverloadArcLine>());

        Cast(tank, 2);                               // CollectiveRecovery with no camp: heals only me
        // With no camp the tank alone is healed, 300 to 400, and the enemy's life is unchanged.
        Assert.Equal(400, tank.Life);
        Assert.Equal(life - 250, enemy.Life);
        tank.Camp = ObteZo.Camp.Red;
        Cast(tank, 2);                               // in a camp: its tanks in range, once each
        // 400 to 500: a single heal, even though the tank has two boxes.
        Assert.Equal(500, tank.Life);
    }

    [Fact]
    public void Shot_skills_swap_the_fire_panel_for_one_shot_or_while_they_last()
    {
        Tank tank = Training(1);
        // At x = 10 the enemy is where Fire aims, at range 10.
        Enemy enemy = Computer(10);
        enemy.gameObject.AddComponent<BoxCollider>();   // a second box: each shot hits once
        GameObject panel = Host.Find<UIControllerExtend>().firePanel;
        int life = enemy.Life;

        Cast(tank, 14);                              // ElectromagneticAttack: laser 200, 1 s stun
        Assert.NotNull(panel.GetComponent<FirePanelElectromagneticAttack>());
        Assert.Null(panel.GetComponent<FirePanel>());
        Fire();
        Host.Wait(0.1f);
        Assert.Equal(life - 200, enemy.Life);
        Assert.False(enemy.IsWalk);
        // After one laser shot the normal FirePanel is attached again.
        Assert.NotNull(panel.GetComponent<FirePanel>());
        Assert.Null(panel.GetComponent<FirePanelElectromagneticAttack>());

        // The wait lets the stun from the laser shot end before the buff is added.
        Host.Wait(5f);
        // The buff is added directly with a 2 s end, without a cast, to check the laser that lasts
        // while the buff does.
        tank.addBuff(new ElectromagneticAttackBuff { hurt = 300, EndTime = Time.time + 2 });   // the laser while it lasts
        // The enemy is put back at the aim point before the second laser shot.
        enemy.transform.position = new Vector3(10, 0.01f, 0);
        Host.Wait(0.1f);
        Fire();
        Host.Wait(0.1f);
        // 200 from the first laser plus 300 from this one makes 500.
        Assert.Equal(life - 500, enemy.Life);
        // After these 2 s the buff's EndTime has passed.
        Host.Wait(2f);
        Cast(tank, 15);                              // TacticalBomb: the next shot is three incendiary shells
        Assert.NotNull(panel.GetComponent<FirePanelTacticalBomb>());
        Fire();
        // TacticalBomb lasts a single shot, so the normal panel returns right after Fire.
        Assert.Null(panel.GetComponent<FirePanelTacticalBomb>());
        Assert.NotNull(panel.GetComponent<FirePanel>());

        Cast(tank, 13);                              // FireAttack: flame throwers for 5 s
        Assert.NotNull(panel.GetComponent<FirePanelFireAttack>());
        Assert.Equal(2, Object.FindObjectsOfType<FireAttackBullet>().Length);
        // 5.1 s is just past FireAttack's 5 s; the flame throwers and the swapped panel are both
        // gone.
        Host.Wait(5.1f);
        Assert.Empty(Object.FindObjectsOfType<FireAttackBullet>());
        Assert.Null(panel.GetComponent<FirePanelFireAttack>());
        Assert.NotNull(panel.GetComponent<FirePanel>());
    }

    [Fact]
    public void Hit_skills_run_on_every_shell_that_lands()
    {
        Tank tank = Training(1);
        Enemy enemy = Computer(10);
        float bulletSpeed = tank.BulletSpeedBase;
        int life = enemy.Life, speed = enemy.MoveSpeed;
        foreach (int category in new[] { 10, 11, 12, 16, 17 }) Cast(tank, category);
        // Hit and FrozenShoot act by chance; setting their first parameter to 1 makes each one
        // fire on this single hit.
        foreach (Ability chance in tank.Abilitys.Where(a => a is Hit || a is FrozenShoot)) chance.Params[0] = 1f;
        tank.executeAbility(TriggerScene.子弹击中触发, new object[] { enemy });   // as Bullet.DamageHandle does
        // One frame lets the effects started by the hit take hold before the checks.
        Engine.Frame();

        Assert.Equal(0.1f, tank.CritChance);                             // Crit
        Assert.False(enemy.IsWalk);                                      // Hit: 1 s stun
        Assert.Equal(life - 10, enemy.Life);                             // Ignite: 10 at once, then each second for 3 s
        Assert.Equal(speed - (int)(enemy.MoveSpeedBase * 0.3f), enemy.MoveSpeed);   // FrozenShoot: -30% for 2 s
        // ElectromagneticCatapult scales the base speed by 1.05 each time; the check is to 3
        // decimals.
        Assert.Equal(bulletSpeed * 1.05f, tank.BulletSpeedBase, 3);      // ElectromagneticCatapult
        Host.Wait(3.5f);
        // Ignite does 10 at once and 10 more at 1 s and 2 s, 30 in all. At 3.5 s the stun and the
        // slow are also over.
        Assert.Equal(life - 30, enemy.Life);                             // the tick due at 3 s falls after the end
        Assert.True(enemy.IsWalk);
        Assert.Equal(speed, enemy.MoveSpeed);
        Assert.Empty(enemy.Buffs);
    }

    [Fact]
    public void Siege_lays_mines_that_blow_up_under_an_enemy_and_ramming_under_Violent_hurts()
    {
        Tank tank = Training(3);
        // The enemy starts 30 away, so it cannot reach the mines laid near the tank.
        Enemy enemy = Computer(30);
        int life = enemy.Life;
        Cast(tank, 5);                               // Siege: a mine every 1 s for 5 s, 150 each
        Host.Wait(0.1f);
        MineGenerator generator = Host.Find<MineGenerator>();
        Assert.Equal(new[] { 1f, 150f }, new[] { generator.GeneratorInterval, generator.MineDamage });
        Host.Wait(5f);
        Assert.Null(Host.Find<MineGenerator>());
        // Five drops, one each second for 5 s, with room for one more depending on when the last
        // drop falls.
        Assert.InRange(Object.FindObjectsOfType<Mine>().Length, 5, 6);

        Mine mine = Host.Find<Mine>();
        BoxCollider turret = enemy.gameObject.AddComponent<BoxCollider>();   // a second box: each mine hits once
        int mines = Object.FindObjectsOfType<Mine>().Length;
        // A still enemy with 10000 life stays on the mine and survives every blast.
        enemy.MoveSpeed = 0;
        enemy.LifeBase = life = enemy.Life = 10000;
        enemy.transform.position = mine.transform.position;
        Host.Wait(1.5f);
        // mines now holds the number of mines that went off.
        mines -= Object.FindObjectsOfType<Mine>().Length;
        // Each mine that went off takes 140 to 150: with 2 gone, the loss must lie between 280 and
        // 300.
        Assert.InRange(life - enemy.Life, 140 * mines, 150 * mines);
        Object.Destroy(turret);
        // The enemy is moved away so the other mines are left untouched.
        enemy.transform.position = new Vector3(30, 0.01f, 0);
        Host.Wait(10f);
        Assert.Empty(Object.FindObjectsOfType<Mine>());   // untouched mines go after 10 s

        life = enemy.Life;
        Cast(tank, 4);                               // Violent: ramming does 100 and knocks back
        // The enemy is put 0.9 from the tank along x, close enough for the ramming.
        enemy.transform.position = tank.transform.position + new Vector3(0.9f, 0, 0);
        Host.Wait(0.1f);
        Assert.Equal(life - 100, enemy.Life);
        // The knock-back pushes the enemy away along +x, faster than 5.
        Assert.True(enemy.GetComponent<Rigidbody>().velocity.x > 5);
    }

    [Fact]
    public void Air_raid_bombs_hurt_tanks_in_range_and_hidden_mines_go_off_under_a_tank()
    {
        Tank tank = Training(1);
        Enemy enemy = Computer(10);
        enemy.IsWalk = false;                        // held 5 from the first bomb, as the tank is
        tank.DodgeChance = enemy.DodgeChance = 0;    // no lucky dodge
        foreach (Unit unit in new Unit[] { tank, enemy }) unit.gameObject.AddComponent<BoxCollider>();   // two boxes each
        int life = tank.Life, enemyLife = enemy.Life;
        // The bomb at x = 5 is 5 from the tank and 5 from the enemy; the one at x = 40 is 30 or
        // more from both.
        ObteZo.ObteZowork.InstantiateSceneObject("BombPoint", new Vector3(5, 0, 0));
        ObteZo.ObteZowork.InstantiateSceneObject("BombPoint", new Vector3(40, 0, 0));   // 30 from both: none
        Host.Wait(0.05f);
        Assert.Equal(life - 115, tank.Life);         // 200 x 0.75, less armor 5
        // The same armor formula: with armor 5, 150 / 1.3 = 115.4, truncated to 115, the tank's
        // loss above.
        Assert.Equal(enemyLife - (int)(150 / (1 + enemy.Armor * 0.06f)), enemy.Life);

        ObteZo.ObteZowork.InstantiateSceneObject("MinePlace", new Vector3(40, 0, 40));
        // In 5.1 s MinePlace lays six mines, all hidden.
        Host.Wait(5.1f);
        InvisibleMine[] mines = Object.FindObjectsOfType<InvisibleMine>();
        Assert.Equal(6, mines.Length);
        Assert.All(mines, m => Assert.False(m.GetComponent<MeshRenderer>().enabled));
        ObteZo.ObteZowork.InstantiateSceneObject("Crate", mines[0].transform.position);
        Host.Wait(0.6f);                             // not a tank: nothing
        Assert.True(mines[0] != null);
        // Life is restored so that the blast can be measured on its own.
        tank.Life = life;
        tank.transform.position = mines[0].transform.position;
        Host.Wait(0.05f);
        // A tank on the mine makes it visible before it goes off.
        Assert.True(mines[0].GetComponent<MeshRenderer>().enabled);
        Host.Wait(0.5f);                             // a 0.5 s fuse, 100 at the centre
        // Up to 10 less than the 100 at the centre, since the tank may stand slightly off it.
        Assert.InRange(tank.Life, life - 100, life - 90);
        Assert.True(mines[0] == null);
    }

    [Fact]
    public void Pickups_give_timed_buffs_heals_and_royale_items_and_crates_break_into_one()
    {
        Tank tank = Training(1);
        int power = tank.Power, speed = tank.MoveSpeed;
        tank.Life = 300;
        foreach (string prop in new[] { "Props/AttackProp", "Props/MoveSpeedProp", "Props/HPProp" })
            ObteZo.ObteZowork.InstantiateSceneObject(prop, tank.transform.position + new Vector3(3, 0, 0));
        // Half a second is enough for all three props placed 3 away to be picked up.
        Host.Wait(0.5f);
        Assert.Empty(Object.FindObjectsOfType<Prop>());
        Assert.Equal(power + tank.PowerBase / 2, tank.Power);
        Assert.Equal(speed + tank.MoveSpeedBase / 2, tank.MoveSpeed);
        // 300 + 200 from the heal prop = 500.
        Assert.Equal(500, tank.Life);
        Assert.Equal(GameData.getSingleData<PropData>(3).Description, Host.Tip());
        // After 10 s both timed buffs have ended.
        Host.Wait(10f);
        Assert.Equal(new[] { power, speed }, new[] { tank.Power, tank.MoveSpeed });

        tank.propDic.Clear();                        // the Royale bag, empty
        foreach (string prop in new[] { "Props/ShellProp", "Props/FirstAidProp", "Props/MaintenanceBoxProp", "Props/MaintenanceBoxProp", "Props/MaintenanceBoxProp" })
            ObteZo.ObteZowork.InstantiateSceneObject(prop, tank.transform.position + new Vector3(3, 0, 0));
        Host.Wait(0.5f);
        Assert.Equal(5, tank.propDic[1]);
        Assert.Equal(1, tank.propDic[5]);
        // Three maintenance boxes leave only 2 carried.
        Assert.Equal(2, tank.propDic[6]);            // carried at most 2

        int life = tank.Life;
        tank.gameObject.AddComponent<BoxCollider>();  // a second box: one blast all the same
        ObteZo.ObteZowork.InstantiateSceneObject("Props/BombProp", tank.transform.position + new Vector3(2, 0, 0));
        Host.Wait(1.1f);                             // a 1 s fuse, 200 falling off over 10
        // 200 falling off over 10, at distance 2: 200 × (1 − 2/10) = 160, taken once despite the
        // second box.
        Assert.Equal(life - 160, tank.Life);
        GameObject crate = ObteZo.ObteZowork.InstantiateSceneObject("Crate", new Vector3(-30, 10, -30));
        crate.GetComponent<Crate>().Dead();          // still in the air: no effect
        // The crate falls from y = 10; after 2 s it is on the ground.
        Host.Wait(2f);
        Assert.True(crate.transform.position.y <= 0.5f);
        Host.Press(crate.GetComponent<Crate>().Dead);
        Assert.Null(Host.Find<Crate>());
        // A grounded crate breaks into a prop at its own x of −30.
        Assert.Contains(Object.FindObjectsOfType<Prop>(), p => p.transform.position.x == -30);
    }

    [Fact]
    public void Every_buff_that_travels_comes_back_as_the_same_buff()
    {
        Ability shield = Ability.getSingle(3, 1);
        Buff[] buffs =
        {
            new AddAttackBuff { value = 0.5f }, new AddMoveSpeedBuff { value = 0.5f }, new AddShootSpeedBuff { value = 0.5f },
            new FireSuppressionBuff { count = 3 }, new ShieldBuff { Ability = shield }, new SiegeBuff { dropInterval = 1, hurt = 150 },
            new SwoonBuff(), new ViolentBuff { rate = 0.5f, hurt = 100 }, new BurnBuff { value = 10 }, new DecelerateBuff { value = 0.3f },
            new ElectromagneticAttackBuff(), new PowerBuff { rate = 0.3f }, new ReduceArmorBuff { value = 5 }, new FireAttackBuff(),
        };
        foreach (Buff buff in buffs)
        {
            // EndTime is 4 s ahead, and the copy must end 4 s ahead too, to 3 decimals.
            buff.EndTime = Time.time + 4;
            buff.PropID = 2;
            Buff back = Buff.StuctToBuff(buff.ToStuct());
            Assert.Equal(buff.GetType(), back.GetType());
            Assert.Equal(4f, back.EndTime - Time.time, 3);
            Assert.Equal(2, back.PropID);
            // Only the public fields declared on the buff's own type are compared, leaving out
            // distance and time; EndTime and PropID are checked above.
            foreach (System.Reflection.FieldInfo f in buff.GetType().GetFields().Where(f => f.DeclaringType == buff.GetType() && f.Name != "distance" && f.Name != "time"))
                Assert.Equal(f.GetValue(buff), f.GetValue(back));
        }
        // buffs[4] is the ShieldBuff; its ability comes back as category 3, the one it was made
        // from.
        Assert.Equal(3, Buff.StuctToBuff(buffs[4].ToStuct()).Ability.AbilityCategory.ID);
    }
}
